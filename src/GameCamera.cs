/*
 * In Normal mode, each LateUpdate puts the camera's x at the hero's x plus offset; XLock leaves
 * the camera where it is. The side properties give the view's horizontal edges.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
	public enum Type
	{
		Normal,
		XLock
	}

	public Type type;
	public Camera cam;
	public float offset; //x offset from the hero

	public float worldLeftSide
	{
		// Half an orthographic view's width is orthographicSize times aspect; e.g. size 5 and
		// aspect 2 put this edge 10 units left of centre.
		get { return cam.transform.position.x - cam.orthographicSize * cam.aspect; }
	}

	public float worldRightSide
	{
		get { return cam.transform.position.x + cam.orthographicSize * cam.aspect; }
	}

	void Awake()
	{
		The.gameCamera = this;
	}

	public void SwitchType(Type t, bool smooth)
	{
		type = t;
		if (!smooth)
			LateUpdate();
	}

	void LateUpdate()
	{
		if (type != Type.Normal)
			return;
		Vector3 pos = transform.position;
		pos.x = The.player.transform.position.x + offset;
		transform.position = pos;
	}
}
