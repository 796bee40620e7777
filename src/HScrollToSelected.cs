/*
 * Each frame, when the selected UI object is a direct child of this ScrollRect's content, eases
 * the vertical scroll so that item lies inside the visible window, then fades two arrow images in
 * or out from the content's anchored y. Awake caches the ScrollRect and this RectTransform,
 * OnEnable reads the content from the ScrollRect, and Update drives the per-frame work, so content
 * must be set before the component is enabled.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

using UnityEngine;

[RequireComponent(typeof(ScrollRect))]
public class HScrollToSelected : MonoBehaviour
{
    private ScrollRect m_ScrollRect;
    private RectTransform m_RectTransform;
    private RectTransform m_ContentRectTransform;
    private RectTransform m_SelectedRectTransform;
    public Image UpArrowContent;
    public Image DownArrowContent;

    public float scrollSpeed = 10.0f;

    private void Awake()
    {
        m_ScrollRect = GetComponent<ScrollRect>();
        m_RectTransform = GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        m_ContentRectTransform = m_ScrollRect.content;
    }

    void Update()
    {
        UpdateScrollToSelected();
    }

    //
    //	Scroll To Selected
    //

    void UpdateScrollToSelected()
    {
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if (selected == null)
            return;

        // Only direct children of the content are followed; a selected object nested deeper, or
        // outside this list, leaves the scroll untouched.
        if (selected.transform.parent != m_ContentRectTransform.transform)
            return;

        m_SelectedRectTransform = selected.GetComponent<RectTransform>();

        // Get top anchor (right in the middle of the scroll view)
        Vector3 scrollTop = m_RectTransform.localPosition - m_SelectedRectTransform.localPosition;

        // Scrollable range in pixels; normalizedPosition is multiplied and divided by it. Content
        // no taller than the view gives zero or a negative range and is not scrolled.
        float contentHeightMinusViewHeight = m_ContentRectTransform.rect.height - m_RectTransform.rect.height;
        float scrollDestination = m_ContentRectTransform.rect.height - scrollTop.y;
        // Converts the normalized y (0 to 1) into pixels of scroll offset by scaling it by the
        // scrollable range.
        float currentScrollLocation = m_ScrollRect.normalizedPosition.y * contentHeightMinusViewHeight;


        // Visible window in pixels, inset by half an item: with current 100, item height 40 and
        // view 300, max is 380 and min is 120.
        float scrollBoundMax = currentScrollLocation - m_SelectedRectTransform.rect.height / 2 + m_RectTransform.rect.height;
        float scrollBoundMin = currentScrollLocation + m_SelectedRectTransform.rect.height / 2;

        // With those bounds, a destination of 400 gives a difference of 20, a target of 120 pixels
        // and, for a 600 pixel range, a normalized target of 0.2.
        if (contentHeightMinusViewHeight > 0 && scrollDestination > scrollBoundMax)
        {
            float scrollDifference = scrollDestination - scrollBoundMax;
            float newScrollLocation = currentScrollLocation + scrollDifference;

            float newScrollNorm = newScrollLocation / contentHeightMinusViewHeight;

            // Lerp moves a fraction scrollSpeed * deltaTime of the remaining gap each frame (about
            // a sixth at 10 and 60 fps), and Vector2.Lerp clamps that fraction to 1; x is pulled
            // toward 0 as well.
            m_ScrollRect.normalizedPosition = Vector2.Lerp(m_ScrollRect.normalizedPosition, new Vector2(0, newScrollNorm), scrollSpeed * Time.deltaTime);

        }
        else if (contentHeightMinusViewHeight > 0 && scrollDestination < scrollBoundMin)
        {
            float scrollDifference = scrollDestination - scrollBoundMin;
            float newScrollLocation = currentScrollLocation + scrollDifference;

            float newScrollNorm = newScrollLocation / contentHeightMinusViewHeight;

            m_ScrollRect.normalizedPosition = Vector2.Lerp(m_ScrollRect.normalizedPosition, new Vector2(0, newScrollNorm), scrollSpeed * Time.deltaTime);
        }

        // Threshold is one and a half item heights, e.g. 60 for a 40 pixel item; at or below it
        // the up arrow fades out and the down arrow fades in over 0.4 seconds of scaled time.
        if (m_ContentRectTransform.anchoredPosition.y <= m_SelectedRectTransform.rect.height + (m_SelectedRectTransform.rect.height / 2))
        {
           
            UpArrowContent.CrossFadeAlpha(0, 0.4f, false);
            DownArrowContent.CrossFadeAlpha(1, 0.4f, false);

        }
        else
        {
            UpArrowContent.CrossFadeAlpha(1, 0.4f, false);
            if (m_ContentRectTransform.anchoredPosition.y > 160)
            {
                DownArrowContent.CrossFadeAlpha(0, 0.4f, false);
            }
            else
            {
                DownArrowContent.CrossFadeAlpha(1, 0.4f, false);
            }            
                
        }
    }



}
