// Stand-in for WebViewObject (native web view plug-in): keeps its callback and records the page and whether it is hidden; renders nothing.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public delegate void Callback(string msg);

	public Callback callback { get; private set; }
	public string url { get; private set; }
	public string html { get; private set; }
	// Pages load at once here, so a load shows the page until the game hides it.
	public bool hidden { get; private set; }

	public void Init(Callback cb)
	{
		callback = cb;
	}

	public void LoadURL(string url)
	{
		this.url = url;
		hidden = false;
	}

	// This copy takes one argument: the address of a bundled page.
	public void LoadHTML(string url)
	{
		html = url;
		hidden = false;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetTransparent(bool transparent)
	{
	}

	public void SetVisibility(bool v)
	{
		hidden = !v;
	}
}
