/*
 * A screen is opened or closed by switching its object on or off and setting its open flag. The
 * string versions find the screen under The.gameUI by exact object name, inactive screens
 * included. GetByName returns null for an unknown name.
 */
using UnityEngine;

public class MenuScreen : MonoBehaviour
{
	public Animator anim;
	internal bool open;

	public virtual void Awake()
	{
	}

	public static void Open(MenuScreen screen, bool animate)
	{
		screen.gameObject.SetActive(true);
		screen.open = true;
		if (animate && screen.anim)
			screen.anim.Play("Open");
	}

	public static void Open(string name, bool animate)
	{
		Open(GetByName(name), animate);
	}

	public static void Close(string name, bool animate, bool onlyIfOpen)
	{
		MenuScreen screen = GetByName(name);
		if (screen.open || !onlyIfOpen)
			screen.Close(animate);
	}

	public void Close(bool animate)
	{
		open = false;
		gameObject.SetActive(false);
	}

	public static MenuScreen GetByName(string name)
	{
		foreach (MenuScreen screen in The.gameUI.GetComponentsInChildren<MenuScreen>(true))
		{
			if (screen.gameObject.name == name)
				return screen;
		}
		return null;
	}
}
