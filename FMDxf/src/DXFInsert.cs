/*
 * Places a named block with scale, rotation, grid counts and insertion point, and turns them into
 * a 2D matrix.
 */
using System.ComponentModel;
using System.Drawing.Drawing2D;

using FMGeometry;

namespace FMDxf
{
	/// <summary>INSERT of the block named Name.</summary>
	[DXFType( "INSERT", null, null )]
	public class DXFInsert : DXFEntity
	{
		[DXFCode( 10, true, 0 )]
		public Vector3 InsertionPoint { get; set; }

		/// <summary>
		/// Not required: left out when 1, its DefaultValue.
		/// </summary>
		[DXFCode( 41, false, 0 )]
		[DefaultValue( 1.0 )]
		public double Xscale { get; set; }

		[DXFCode( 42, false, 0 )]
		[DefaultValue( 1.0 )]
		public double Yscale { get; set; }

		[DXFCode( 43, false, 0 )]
		[DefaultValue( 1.0 )]
		public double Zscale { get; set; }

		/// <summary>rotation, degrees</summary>
		[DXFCode( 50, false, 0 )]
		public double Rotation { get; set; }

		/// <summary>column count</summary>
		[DXFCode( 70, false, 0 )]
		[DefaultValue( 1 )]
		public int ColCount { get; set; }

		[DXFCode( 71, false, 0 )]
		[DefaultValue( 1 )]
		public int RowCount { get; set; }

		/// <summary>block to drawing: scale, then rotate, then translate to the insertion point</summary>
		public Matrix Transform
		{
			get
			{
				// Append keeps the order: a block point (1, 0) with Xscale 2 and Rotation 90 goes
				// to (2, 0), then (0, 2), then is shifted by the insertion point; z and Zscale are
				// dropped.
				Matrix m = new Matrix();
				m.Scale( (float)Xscale, (float)Yscale, MatrixOrder.Append );
				m.Rotate( (float)Rotation, MatrixOrder.Append );
				m.Translate( (float)InsertionPoint.x, (float)InsertionPoint.y, MatrixOrder.Append );
				return m;
			}
		}
	}
}
