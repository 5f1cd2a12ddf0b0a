using FMGeometry;

namespace FMDxf
{
	/// <summary>HATCH with one boundary path of edges.</summary>
	[DXFType( "HATCH", null, null )]
	public class DXFHatch : DXFEntity
	{
		[DXFCode( 10, true, 0 )]
		public Vector3 ElevationPoint { get; set; }

		/// <summary>1 solid fill, 0 pattern fill</summary>
		[DXFCode( 70, true, 0 )]
		public int SolidFillFlag { get; set; }

		/// <summary>1 associative</summary>
		[DXFCode( 71, true, 0 )]
		public int AssociativityFlag { get; set; }

		/// <summary>number of boundary paths</summary>
		[DXFCode( 91, true, 0 )]
		public int CntBoundaryLoops { get; set; }

		[DXFCode( 92, true, 0 )]
		public int BoundaryPathTypeFlag { get; set; }

		/// <summary>number of edges</summary>
		[DXFCode( 93, true, 0 )]
		public int CntEdges { get; set; }

		/// <summary>the edges</summary>
		[DXFCode( 72, false, 93 )]
		public DXFStartEndPoints[] StartEndPoints { get; set; }

		[DXFCode( 75, true, 0 )]
		public int HatchStyle { get; set; }

		[DXFCode( 76, true, 0 )]
		public int HatchPatternType { get; set; }

		/// <summary>number of seed points</summary>
		[DXFCode( 98, true, 0 )]
		public int CntSeedPoints { get; set; }

		[DXFCode( 10, true, 98 )]
		public Vector2[] SeedPoints { get; set; }

		/// <summary>0 solid, 1 gradient</summary>
		[DXFCode( 450, false, 0 )]
		public int SolidOrGradient { get; set; }

		/// <summary>number of gradient colours</summary>
		[DXFCode( 453, false, 0 )]
		public int NumberOfColors { get; set; }

		/// <summary>gradient rotation</summary>
		[DXFCode( 460, false, 0 )]
		public double Rotation { get; set; }

		/// <summary>gradient definition (shift)</summary>
		[DXFCode( 461, false, 0 )]
		public double GradientDefinition { get; set; }
	}
}
