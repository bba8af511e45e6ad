using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Window_QuestPointer : MonoBehaviour
{
    [SerializeField] private Camera uiCamera;
    [SerializeField] private Sprite arrowSprite;
    [SerializeField] private Sprite crossSprite;
    private Vector3 targetPosition;
    private RectTransform pointerRectTransform;
    private Image pointerImage;

    private void Awake()
    {
        // Starting target position; Show replaces it.
        targetPosition = new Vector3(106.7017f, -46.33f, 88.95f);   // Floor 1: Q&A Group Purple Key
        pointerRectTransform = transform.Find("Pointer").GetComponent<RectTransform>();
        pointerImage = pointerRectTransform.GetComponent<Image>();
        Hide();
    }

    private void Update()
    {
        // Targets within 100 pixels of a screen edge are treated as off screen and get an edge
        // arrow.
        float borderSize = 100f;
        Vector3 targetPositionScreenPoint = Camera.main.WorldToScreenPoint(targetPosition);
        
        // when the target is off screen
        if(targetPositionScreenPoint.x <= borderSize || targetPositionScreenPoint.x >= Screen.width - borderSize ||
            targetPositionScreenPoint.y <= borderSize || targetPositionScreenPoint.y >= Screen.height - borderSize) {
            RotatePointerTowardsTargetPosition();
            
            // Show Arrow Only
            pointerImage.sprite = arrowSprite;

            Vector3 pointerWorldPosition;

            Vector3 cappedTargetScreenPosition = targetPositionScreenPoint;
            // Clamps the arrow into the bordered area so it stays on screen along the side nearest
            // the target.
            if (cappedTargetScreenPosition.x <= borderSize) cappedTargetScreenPosition.x = borderSize;
            if (cappedTargetScreenPosition.x >= Screen.width - borderSize) cappedTargetScreenPosition.x = Screen.width - borderSize;
            if (cappedTargetScreenPosition.y <= borderSize) cappedTargetScreenPosition.y = borderSize;
            if (cappedTargetScreenPosition.y >= Screen.height - borderSize) cappedTargetScreenPosition.y = Screen.height - borderSize;

            pointerWorldPosition = uiCamera.ScreenToWorldPoint(cappedTargetScreenPosition);
            pointerRectTransform.position = pointerWorldPosition;
            // Zeroing local z keeps the pointer on the canvas plane after the world-space
            // conversion.
            pointerRectTransform.localPosition = new Vector3(pointerRectTransform.localPosition.x , pointerRectTransform.localPosition.y, 0f);

            
        } else {
            pointerImage.sprite = crossSprite;

            // Show Cross Only
            Vector3 pointerWorldPosition = uiCamera.ScreenToWorldPoint(targetPositionScreenPoint);
            pointerRectTransform.position = pointerWorldPosition;
            pointerRectTransform.localPosition = new Vector3(pointerRectTransform.localPosition.x , pointerRectTransform.localPosition.y, 0f);
            pointerRectTransform.localEulerAngles = Vector3.zero;
        }
    }

    private void RotatePointerTowardsTargetPosition() {
        Vector3 toPosition = targetPosition;
        Vector3 fromPosition = Camera.main.transform.position;
        // Vector3.Angle returns an unsigned 0–180 angle, so the arrow cannot tell left from right.
        fromPosition.z = 0f;
        Vector3 dir = (toPosition - fromPosition).normalized;
        float angle = Vector3.Angle(dir, transform.forward);
        pointerRectTransform.localEulerAngles = new Vector3(0, 0, angle);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Activates the pointer and retargets it; Awake hides it until this is called.
    /// </summary>
    public void Show(Vector3 targetPosition) {
        gameObject.SetActive(true);
        this.targetPosition = targetPosition;
    }
}
