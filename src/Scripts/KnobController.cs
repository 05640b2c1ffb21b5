/*
 * Turns a UI knob by dragging. Pressing records the pointer position and the knob's angle. While
 * the button is held and the pointer is outside the knob, the rotation follows the angle from the
 * press point to the mouse. The rotation is clamped to knobRange in signed degrees every frame,
 * and while dragging it is mapped to -1..1 and passed to SoundEffectcontroller.Adjusteffect.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class KnobController : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Vector2 knobRange;
    public bool isTouched;
    public bool isExit;
    public SoundEffectcontroller SoundEffect;

    private Vector3 firstTouchPos;
    private float startAngle;

    void Awake()
    {
        isTouched = false;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        isTouched = true;
        firstTouchPos = Input.mousePosition;
        startAngle = transform.localEulerAngles.z;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isExit = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isExit = true;
    }

    void Update()
    {
        // if mouse up then stop action
        if (Input.GetMouseButtonUp(0)){
            isTouched = false;
        }
        
        // if is action and mouse has left the knob
        if(isTouched && isExit){
            // The drag angle is measured from +x, so subtracting 90 makes a drag straight up add 0
            // to startAngle.
            float angle = AngleBetween(firstTouchPos, Input.mousePosition) - 90;
            transform.localEulerAngles = new Vector3(0,0,angle + startAngle);
        }

        // force border max min
        if(offsetRotationAtZero(transform.localEulerAngles.z) < knobRange.x){
            transform.localEulerAngles = new Vector3(0,0,knobRange.x);
        }
        if(offsetRotationAtZero(transform.localEulerAngles.z) > knobRange.y){
            transform.localEulerAngles = new Vector3(0,0,knobRange.y);
        }

        if(isTouched && isExit){
            // The mapping uses only knobRange.y, so it assumes a range of -y..y. With (-135, 135),
            // a z of 0 gives (0+135)/270 = 0.5, which lerps to 0, and a z of 135 gives 1.
            SoundEffect.Adjusteffect( Mathf.Lerp(-1, 1, (offsetRotationAtZero(transform.localEulerAngles.z) + knobRange.y)/(knobRange.y*2) ));
        }
    }

    // vec1 is startpos, vec2 is endpos, return Angle in Degree
    private float AngleBetween(Vector3 vec1, Vector3 vec2)
    {
        Vector3 diference = (vec2 - vec1);
        // Vector3.Angle is unsigned (0–180), so the vertical direction of the drag supplies the
        // sign, giving -180..180.
        float sign = (vec2.y < vec1.y)? -1.0f : 1.0f;
        return Vector3.Angle(Vector3.right, diference)*sign;
    }

    // change angle value to signed
    // [0-180],[181-359] turn to [0-180],[-179-(-1)]
    private float offsetRotationAtZero(float value){
        // Euler z comes back as 0–360; 350, for example, becomes -10 so it can be compared with
        // knobRange.
        if(value <= 180){
            return value;
        }else{
            return value - 360;
        }
    }
}
