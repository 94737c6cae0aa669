/*
 * Enlarges the element by 1.1 while it is pressed and plays a click sound. Button objects play the
 * button sound, except one named CameraButton, which stays silent, and anything else plays the
 * touch sound. The scale is captured again on every press, and touchEnable set to false skips both
 * the scaling and the sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ClickEffectComponent : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
    public bool touchEnable = true;

    private float scale = 1.1f;
    private Vector2 defaultScale = Vector2.one;

    public void OnPointerDown(PointerEventData eventData)
    {
        UpdateDefault();
        if (touchEnable)
        {
            transform.localScale = new Vector2(defaultScale.x * scale, defaultScale.y * scale);

            if (GetComponent<Button>())
            {
                if (transform.name != "CameraButton")
                {
                    AudioController.GetAudio().PlaySound(AudioController.SoundType.Button);
                }
            }
            else
            {
                AudioController.GetAudio().PlaySound(AudioController.SoundType.Touch);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (touchEnable)
        {
            transform.localScale = defaultScale;
        }
    }

    public void UpdateDefault()
    {
        defaultScale = transform.localScale;
    }
    public void DefaultScale()
    {
        transform.localScale = defaultScale;
    }
}
