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
        if (targetPositionScreenPoint.z < 0)
        {
            // Behind the camera the point comes out mirrored through the screen centre. It is
            // turned back and pushed along that line to the screen's edge, so it gets the arrow.
            Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            Vector3 away = centre - targetPositionScreenPoint;
            away.z = 0f;
            away /= Mathf.Max(Mathf.Abs(away.x) / centre.x, Mathf.Abs(away.y) / centre.y);
            targetPositionScreenPoint = centre + away + new Vector3(0f, 0f, -targetPositionScreenPoint.z);
        }
        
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
        // In the camera's own axes x is right and y is up, so the signed angle of that x-y
        // direction turns the arrow toward the target, in front of the camera or behind it.
        Vector3 dir = Quaternion.Inverse(Camera.main.transform.rotation) * (toPosition - fromPosition);
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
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
