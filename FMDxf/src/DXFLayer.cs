using System.ComponentModel;

namespace FMDxf
{
	/// <summary>An entry of the LAYER table.</summary>
	[DXFType( "TABLE:LAYER", null, null )]
	public class DXFLayer : DXFItem
	{
		public DXFLayer()
		{
			TypeName = "LAYER";
		}

		/// <summary>flags: 1 frozen</summary>
		[DXFCode( 70, true, 0 )]
		public int Flags { get; set; }

		/// <summary>colour number (negative: layer off)</summary>
		[DXFCode( 62, true, 0 )]
		[DefaultValue( 7 )]
		public int ColorNumber { get; set; }

		[DXFCode( 6, true, 0 )]
		[DefaultValue( "CONTINUOUS" )]
		public string LinetypeName { get; set; }

		/// <summary>flag bit 1</summary>
		public bool Frozen
		{
			get { return ( Flags & 1 ) != 0; }
			set { Flags = value ? ( Flags | 1 ) : ( Flags & ~1 ); }
		}
	}
}
