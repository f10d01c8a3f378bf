/*
 * Keeps named images in insertion order and finds them by name with a linear search that returns
 * the first match.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;

namespace PrilaNo.Gui {
	public class NamedImages : ReadOnlyCollectionBase, INamedImages {
		public NamedImages() { }
		public NamedImages(INamedImage[] images) {
			InnerList.AddRange(images);
		}

		public void Add(INamedImage image) {
			// A name already present is only traced and not added; the constructor's AddRange does
			// no such check.
			if (this[image.Name] == null) {
				InnerList.Add(image);
			}
			else {
				Trace.WriteLine(new Exception(String.Format("Картинка с именем {0} уже содержится в NamedImageList", image.Name)));
			}
		}
		public int FindIndexByName(string name) {
			INamedImage image = this[name]; 
			if(image != null) {
				return this.InnerList.IndexOf(image);
			}
			return -1;
		}

		public ImageList ImageList {
			get {
				// A new ImageList is built on each read, in list order, so FindIndexByName gives
				// the matching index in it.
				ImageList list = new ImageList();
				foreach (INamedImage image in InnerList) {
					list.Images.Add(image.Image);
				}
				return list;
			}
		}

		public INamedImage this[string name] {
			get {
				foreach (INamedImage image in InnerList) {
					if (image.Name == name) { return image; }
				}
				return null; 
			}
		}
	}
}
