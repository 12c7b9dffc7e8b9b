/*
 * Zooms the scroll view's content while exactly two touches are down, scaling it each frame by the
 * ratio of the fingers' new distance to the last frame's distance.
 */
using UnityEngine;
using UnityEngine.UI;

// 두 손가락으로 벌리고 오므리면 content를 확대 / 축소하는 스크롤 뷰
public class PinchableScrollRect : ScrollRect
{
    public float minZoom = 1f;
    public float maxZoom = 3f;

    private float prevPinchDistance;

    void Update()
    {
        if (Input.touchCount != 2)
        {
            // Zero means the next two-finger frame only records a base distance.
            prevPinchDistance = 0f;
            return;
        }

        float distance = Vector3.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);

        // 첫 프레임은 기준 거리만 기록
        if (prevPinchDistance > 0f && content != null)
        {
            // For example, scale 1.5 with distance 300 after 200 gives 2.25, inside the 1 to 3
            // range.
            float zoom = Mathf.Clamp(content.localScale.x * distance / prevPinchDistance, minZoom, maxZoom);
            content.localScale = new Vector3(zoom, zoom, 1f);
        }

        prevPinchDistance = distance;
    }
}
