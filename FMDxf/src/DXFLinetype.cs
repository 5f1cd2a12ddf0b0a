using System.ComponentModel;

namespace FMDxf
{
	/// <summary>An entry of the LTYPE table: a dash pattern.</summary>
	[DXFType( "TABLE:LTYPE", null, null )]
	public class DXFLinetype : DXFItem
	{
		public DXFLinetype()
		{
			TypeName = "LTYPE";
		}

		[DXFCode( 70, true, 0 )]
		public int Flags { get; set; }

		[DXFCode( 3, true, 0 )]
		[DefaultValue( "" )]
		public string Description { get; set; }

		/// <summary>alignment code, always 65 ('A')</summary>
		[DXFCode( 72, true, 0 )]
		[DefaultValue( 65 )]
		public int AlignmentCode { get; set; }

		/// <summary>number of elements</summary>
		[DXFCode( 73, true, 0 )]
		public int ElementCount { get; set; }

		[DXFCode( 40, true, 0 )]
		public double TotalPatternLength { get; set; }

		/// <summary>dashes (positive) and gaps (negative)</summary>
		[DXFCode( 49, false, 73 )]
		public DXFLinetypeElement[] Elements { get; set; }
	}
}
