/*
 * Defines the contracts for an explorer built from titled menu groups. Each group holds named menu
 * items that may carry an image and nested child items. Groups can be looked up by name or by
 * position, and the explorer exposes location, size, padding and a separate ArrangeLayout call for
 * positioning its groups.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Welsavex.Autobahn.Administration.UserControls
{
	public interface IAutobahnMenuItem
	{
		void SetName(string name);
		string GetName();
		void SetText(string text);
		string GetText();
		/// <summary>
		/// An item's image can be given either as an index into the group's image list, set through
		/// SetImageList, or directly as an Image.
		/// </summary>
		void SetImageIndex(int index);
		int GetImageIndex();
		void SetImage(Image img);
		Image GetImage();
		void AddChildItem(IAutobahnMenuItem item);
		void ClearChildItems();
	}

	public interface IAutobahnMenuGroup
	{
		void SetVisible(bool visible);
		bool GetVisible();
		void SetLocation(Point location);
		Point GetLocation();
		void SetHeight(int height);
		int GetHeight();
		void SetWidth(int width);
		int GetWidth();
		void SetTitle(string title);
		string GetTitle();
		void SetName(string name);
		string GetName();
		void AddItem(IAutobahnMenuItem item);
		void RemoveItem(IAutobahnMenuItem item);
		/// <summary>
		/// Items can be fetched by their name or by their position in the group.
		/// </summary>
		IAutobahnMenuItem GetItem(string name);
		IAutobahnMenuItem GetItem(int index);
		void RemoveAllItems();
		void SetImageList(ImageList imageList);
	}

	public interface IAutobahnExplorer
	{
		void AddMenuGroup(IAutobahnMenuGroup group);
		IAutobahnMenuGroup GetMenuGroup(string groupName);
		IAutobahnMenuGroup GetMenuGroup(int index);
		void SetLocation(Point location);
		void SetWidth(int width);
		void SetHeight(int height);
		void SetGroupPadding(int padding);
		void SetLeftPadding(int padding);
		void SetRightPadding(int padding);
		void SetTopPadding(int padding);
		void ArrangeLayout();
	}
}
