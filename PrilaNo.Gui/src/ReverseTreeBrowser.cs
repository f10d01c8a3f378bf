/*
 * Tree browser over SimpleData that copies each node's children into a new ArrayList and reverses
 * it; any other object has no children and an empty name.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace PrilaNo.Gui
{
	public class ReverseTreeBrowser : ITreeBrowser
	{
		public ICollection Childs(object member)
		{
			if (member is SimpleData) {
				ArrayList result = new ArrayList(((SimpleData)member).Childs);
				result.Reverse();
				return result;
			}
			return new object[0];
		}

		public string Name(object member)
		{
			if (member is SimpleData) {
				return ((SimpleData)member).Name;
			}
			return "";
		}
	}
}
