using System.ComponentModel;

namespace FMDxf
{
	/// <summary>POLYLINE: its VERTEX entities up to SEQEND.</summary>
	[DXFType( "POLYLINE", null, "SEQEND" )]
	public class DXFPolyline : DXFEntity
	{
		/// <summary>vertices follow, always 1</summary>
		[DXFCode( 66, true, 0 )]
		[DefaultValue( 1 )]
		public int VerticesFollow { get; set; }

		/// <summary>flags: 1 closed</summary>
		[DXFCode( 70, false, 0 )]
		public int Flags { get; set; }

		/// <summary>default start width</summary>
		[DXFCode( 40, false, 0 )]
		public double StartWidth { get; set; }

		/// <summary>default end width</summary>
		[DXFCode( 41, false, 0 )]
		public double EndWidth { get; set; }

		/// <summary>polygon mesh M vertex count</summary>
		[DXFCode( 71, false, 0 )]
		public int PolyfaceMeshMVertexCount { get; set; }

		/// <summary>polygon mesh N vertex count</summary>
		[DXFCode( 72, false, 0 )]
		public int PolyfaceMeshNVertexCount { get; set; }

		/// <summary>smooth surface M density</summary>
		[DXFCode( 73, false, 0 )]
		public int SmoothSurfaceMDensity { get; set; }

		/// <summary>smooth surface N density</summary>
		[DXFCode( 74, false, 0 )]
		public int SmoothSurfaceNDensity { get; set; }

		/// <summary>curves and smooth surface type</summary>
		[DXFCode( 75, false, 0 )]
		public int CurvesAndSmoothSurfaceType { get; set; }

		/// <summary>the vertices</summary>
		[DXFCode( -1, false, 0 )]
		public DXFItemList<DXFVertex> Vertexes { get; set; }

		/// <summary>flag bit 1</summary>
		public bool Closed
		{
			get { return ( Flags & 1 ) != 0; }
			set { Flags = value ? ( Flags | 1 ) : ( Flags & ~1 ); }
		}
	}
}
