using System.ComponentModel;

namespace FMDxf
{
	/// <summary>Shows a DXFItem in a PropertyGrid as an expandable object.</summary>
	public class DXFItemConverter : ExpandableObjectConverter
	{
	}
}
