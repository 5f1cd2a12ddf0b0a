using System;

using FMGeometry;

namespace FMDxf
{
	/// <summary>ELLIPSE</summary>
	[DXFType( "ELLIPSE", null, null )]
	public class DXFEllipse : DXFEntity
	{
		/// <summary>centre</summary>
		[DXFCode( 10, true, 0 )]
		public Vector3 Center { get; set; }

		/// <summary>end point of the major axis, relative to the centre</summary>
		[DXFCode( 11, true, 0 )]
		public Vector3 MajorAxis { get; set; }

		/// <summary>ratio of minor to major axis</summary>
		[DXFCode( 40, true, 0 )]
		public double Ratio { get; set; }

		/// <summary>start parameter, radians</summary>
		[DXFCode( 41, true, 0 )]
		public double StartParameter { get; set; }

		/// <summary>end parameter, radians</summary>
		[DXFCode( 42, true, 0 )]
		public double EndParameter { get; set; }

		/// <summary>length of the major axis</summary>
		public double MajorRadius
		{
			get { return Math.Sqrt( MajorAxis.x * MajorAxis.x + MajorAxis.y * MajorAxis.y + MajorAxis.z * MajorAxis.z ); }
		}

		/// <summary>start angle in degrees, like an ARC's</summary>
		public double StartAngle
		{
			get { return AngleOf( StartParameter ); }
		}

		/// <summary>end angle in degrees, like an ARC's</summary>
		public double EndAngle
		{
			get { return AngleOf( EndParameter ); }
		}

		private double AngleOf( double parameter )
		{
			return ( Math.Atan2( MajorAxis.y, MajorAxis.x ) + parameter ) * 180 / Math.PI;
		}
	}
}
