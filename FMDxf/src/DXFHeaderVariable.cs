namespace FMDxf
{
	/// <summary>A header variable: written as 9/Name then Code/Value.</summary>
	public class DXFHeaderVariable
	{
		public DXFHeaderVariable( string name, int code, object value )
		{
			Name = name;
			Code = code;
			Value = value;
		}

		/// <summary>name ($ACADVER, ...)</summary>
		public string Name { get; set; }

		/// <summary>group code of the value (of its first coordinate for a point)</summary>
		public int Code { get; set; }

		/// <summary>value: string, double, int, bool, Vector2 or Vector3</summary>
		public object Value { get; set; }

		public override string ToString()
		{
			return Name + " = " + Value;
		}
	}
}
