/*
 * A CIRCLE entity, centre and radius under codes 10 and 40, on which DXFArc builds.
 */
using FMGeometry;

namespace FMDxf
{
	/// <summary>CIRCLE</summary>
	[DXFType( "CIRCLE", null, null )]
	public class DXFCircle : DXFEntity
	{
		/// <summary>centre</summary>
		[DXFCode( 10, true, 0 )]
		public Vector3 Center { get; set; }

		[DXFCode( 40, true, 0 )]
		public double Radius { get; set; }
	}
}
