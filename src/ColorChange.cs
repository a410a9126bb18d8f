/*
 * Changes a button label's look while it is pressed. On pointer down, the child Text takes the
 * child Gradient's newColor, its Outline turns off and Gradient.pressed stops the gradient; on
 * pointer up or exit, all three are restored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ColorChange : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {

    Gradient gradient;

    void Start()
    {
        gradient = GetComponentInChildren<Gradient>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        GetComponentInChildren<Text>().color = gradient.newColor;
        GetComponentInChildren<Outline>().enabled = false;
        // Setting the Text colour marks its mesh for rebuilding, and that rebuild reads pressed.
        gradient.pressed = true;
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        GetComponentInChildren<Text>().color = gradient.startColor;
        GetComponentInChildren<Outline>().enabled = true;
        gradient.pressed = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        GetComponentInChildren<Text>().color = gradient.startColor;
        GetComponentInChildren<Outline>().enabled = true;
        gradient.pressed = false;
    }
}
