using System.ComponentModel;

using FMGeometry;

namespace FMDxf
{
	/// <summary>Base of the entities: the codes every entity has.</summary>
	public abstract class DXFEntity : DXFItem
	{
		[DXFCode( 8, true, 0 )]
		[DefaultValue( "0" )]
		public string LayerName { get; set; }

		/// <summary>linetype name, null for BYLAYER</summary>
		[DXFCode( 6, false, 0 )]
		public string LinetypeName { get; set; }

		/// <summary>colour number, null for BYLAYER</summary>
		[DXFCode( 62, false, 0 )]
		public int? ColorNumber { get; set; }

		/// <summary>visibility: 0 visible, 1 invisible</summary>
		[DXFCode( 60, false, 0 )]
		public int Invisibility { get; set; }

		/// <summary>extrusion direction, zero when left out (meaning 0,0,1)</summary>
		[DXFCode( 210, false, 0 )]
		public Vector3 ExtrusionDirection { get; set; }

		/// <summary>visible (code 60 is 0)</summary>
		public bool Visible
		{
			get { return Invisibility == 0; }
			set { Invisibility = value ? 0 : 1; }
		}
	}
}
