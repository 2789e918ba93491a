/*
 * Get returns an object's listener, adding one if it has none; each pointer click on that object
 * then calls onClick, when set, with the object and the event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Passes the clicks on its object to onClick.
/// </summary>
public class UIEventListener : MonoBehaviour, IPointerClickHandler
{
	public delegate void VoidDelegate(GameObject go, PointerEventData ed);
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
		{
			listener = go.AddComponent<UIEventListener>();
		}
		return listener;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (onClick != null)
		{
			onClick(gameObject, eventData);
		}
	}
}
