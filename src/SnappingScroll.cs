/*
 * Turns a ScrollRect into a paged carousel that snaps to one element at a time. Start caches the
 * ScrollRect's content and viewport, so InitializeElements must run after it. InitializeElements
 * collects the enabled IScrollableElement children in name order and sizes the content. Dragging,
 * the mouse wheel, and the public ScrollNext, ScrollPrevious and ScrollTo all set currentIndex and
 * end in ScrollToElement. ScrollToElement tweens the scroll position, raises the events, plays a
 * sound and updates the navigation buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;


public class SnappingScroll : MonoBehaviour, IDragHandler, IEndDragHandler, IScrollHandler, IBeginDragHandler {
    #region inspector variables
    /// <summary>
    /// Added once to the viewport width during the first InitializeElements.
    /// </summary>
    [SerializeField] private float marginOffset;
    /// <summary>
    /// Amplitude and period passed to the OutElastic ease of every snap tween.
    /// </summary>
    [SerializeField]private float easingAmplitude, easingPeriod;
    /// <summary>
    /// When true, a snap moves the content so the element's anchored x sits half a viewport width
    /// in, instead of using a normalized scroll position.
    /// </summary>
    [SerializeField]private bool centerSelectedItems;
    /// <summary>
    /// The widths of these transforms are summed to give the content width during initialization.
    /// </summary>
    [SerializeField]private RectTransform[] fitContent;
    /// <summary>
    /// Set by OnBeginDrag and cleared after the first drag check, so one gesture moves at most one
    /// element.
    /// </summary>
    bool isScrolling;
    Vector2 startPoint;
    [SerializeField]ScrollRect scrollRect;
    [SerializeField]GameObject prevButton,nextButton;
    [SerializeField][SoundGroup] string scrollSound;
    #endregion
    #region private variables
    RectTransform content,viewport;
    /// <summary>
    /// Index into elements of the current snap target; ScrollNext and ScrollPrevious keep it within
    /// 0 to Count-1.
    /// </summary>
    int currentIndex,previousIndex;
    /// <summary>
    /// Enabled elements in name order; the list index is the snap index.
    /// </summary>
    List<IScrollableElement> elements = new List<IScrollableElement>();
    /// <summary>
    /// The running snap tween, killed before a new one starts so only one drives the scroll at a
    /// time.
    /// </summary>
    Tweener scrollTween;
    #endregion
    #region public fields
    public UnityEvent DragStartEvent { get { return DragStart; } }
    public UnityEvent DragEndEvent { get { return DragEnd; } }
    [SerializeField]
    private float minimumDragTreshold=1;
    [SerializeField]
    private float scrollDuration=0.5f;
    [SerializeField]
    private float mouseScrollSensivity=100f;
    [SerializeField]private UnityEvent DragStart;
    /// <summary>
    /// Raised from the snap tween's completion callback, so a tween killed by a newer snap does not
    /// raise it.
    /// </summary>
    [SerializeField]private UnityEvent DragEnd;
    IScrollableElement selectedElement;
    public IScrollableElement SelectedElement { get { return selectedElement; } }
    [SerializeField] ScrollableEvent ElementSelected;
    #endregion


    // Use this for initialization
    void Start () {
        // Falls back to the parent's ScrollRect when none is assigned in the inspector.
        if (scrollRect == null)
            scrollRect = transform.parent.GetComponent<ScrollRect> ();
        if (scrollRect == null) {
            Debug.LogError ("SnappingScroll should be a child of ScrollRect!");
            return;
        }
        content = scrollRect.content;
        viewport = scrollRect.viewport;



    }
    bool initialized;
    /// <summary>
    /// Later calls only re-snap to currentIndex and ignore initialIndex, so elements added
    /// afterwards are not picked up and the margin is not added twice.
    /// </summary>
    public void InitializeElements (int initialIndex = 0) {

        if (initialized) {
            ScrollToElement (currentIndex);
            return;
        }
        elements.Clear ();
        // Searches the whole content hierarchy, so nested elements are included; the loop below
        // then reparents each one directly under content.
        elements.AddRange (content.GetComponentsInChildren<IScrollableElement> ());
        // Plain string comparison of GameObject names, so for example Page10 sorts before Page2.
        elements.Sort (CompareListByName);

        for (int i = 0; i < elements.Count; i++) {
            // Removes disabled elements; stepping i back keeps the element that shifts into slot i
            // from being skipped.
            if (!elements[i].IsEnabled) {
                elements.RemoveAt (i);
                i--;
                continue;
            }

            // Every kept element starts sent back; ScrollToElement brings the selected one
            // forward.
            elements[i].SendToBack (1);
            elements[i].GameObject.transform.SetParent (content, true);
        }
        currentIndex = initialIndex;

        // Content width becomes the sum of the fitContent widths; its height is kept.
        Vector2 newSize = content.sizeDelta;
        newSize.x = 0;
        for (int i = 0; i < fitContent.Length; i++) {
            newSize.x += fitContent[i].sizeDelta.x;
        }
        content.sizeDelta = newSize;
     
        newSize = viewport.sizeDelta;
        newSize.x += marginOffset;
        viewport.sizeDelta = newSize;
        // Snapping here also sets SelectedElement and the button states.
        ScrollToElement (currentIndex);
        initialized = true;

    }
    int CompareListByName (IScrollableElement i1, IScrollableElement i2) {
        return i1.GameObject.name.CompareTo (i2.GameObject.name);
    }

    #region IScrollableList implementation
    public void OnBeginDrag (PointerEventData eventData) {

        isScrolling = true;
        startPoint = eventData.position;
    }
    /// <summary>
    /// Maintain Navigation buttons
    /// </summary>
    void MaintainButtons () {
        // With a single element, both buttons are hidden.
        if (prevButton != null) {
            if (currentIndex == 0) {
                prevButton.SetActive (false);
            } else {
                prevButton.SetActive (true);
            }
        }
        if (nextButton != null) {
            if (currentIndex == elements.Count - 1) {
                nextButton.SetActive (false);
            } else {
                nextButton.SetActive (true);
            }

        }
    }
    public void OnDrag (PointerEventData eventData) {
     
        if (!isScrolling)
            return;


        // Only horizontal drags step. A leftward drag of at least the threshold goes to the next
        // element, and a rightward one goes to the previous.
        if (Vector2.Distance (startPoint, eventData.position) >= minimumDragTreshold){
            if (scrollRect.horizontal) {
                if (eventData.position.x - startPoint.x < 0) {
               
                    ScrollNext ();
                }

                if (eventData.position.x - startPoint.x > 0) {
                
                    ScrollPrevious ();
                }

            }
            if (scrollRect.vertical) {

            }
            // Cleared even when no step was taken, so the rest of this gesture is ignored.
            isScrolling = false;
        }
    }

    public void OnEndDrag (PointerEventData eventData) {
     
    }
    
    /// <summary>
    /// Sends every element other than the target back. If the element is not in the list, nothing
    /// scrolls, but every element is still sent back.
    /// </summary>
    public void ScrollTo (IScrollableElement element) {

        for (int i = 0; i < elements.Count; i++) {
            // Compared by reference, not by Equals.
            if (elements[i] == element) {
                currentIndex = i;
                ScrollToElement (i);
            } else {
                elements[i].SendToBack (1);
            }
        }
    }

    /// <summary>
    /// elementIndex must be a valid index into elements. When the ScrollRect is both horizontal and
    /// vertical, the vertical axis wins.
    /// </summary>
    public void ScrollToElement (int elementIndex) {
        DragStart.Invoke ();
        Vector2 scrollVector = Vector2.zero;
        selectedElement = elements[elementIndex];
        if (scrollRect.horizontal) {
            scrollVector = Vector2.right;
        }
        if (scrollRect.vertical) {
            scrollVector = Vector2.up;
        }
       
        if (!centerSelectedItems) {
        
            // With 5 elements, index 2 gives 0.5; a single element sits at 0.
            float normalizedPos = elements.Count > 1 ? ((float)elementIndex / (float)(elements.Count-1)) : 0f;

            // Only the scrolled axis gets the normalized value; the other axis is set to 0.
            scrollVector *= normalizedPos;
            if (scrollTween != null)
                scrollTween.Kill ();
            
            scrollTween = scrollRect.DONormalizedPos (scrollVector,scrollDuration).OnComplete(DragEnded);
            scrollTween.SetEase (Ease.OutElastic,easingAmplitude,easingPeriod);


        } else {
            // Example: with a viewport width of 800 and an element at anchored x 1200, the content
            // moves to x = -1200 + 400 = -800.
            float viewportOffset=viewport.rect.width/2;
            RectTransform element = elements[elementIndex].GameObject.transform as RectTransform;
            Vector2 startPos = element.anchoredPosition;

         
            if (scrollTween != null)
                scrollTween.Kill ();
            scrollTween=content.DOAnchorPosX (-startPos.x+viewportOffset, scrollDuration).OnComplete(DragEnded);
            scrollTween.SetEase (Ease.OutElastic, easingAmplitude, easingPeriod);
        }
        // Brings the new selection forward; the callers send the previous element back.
        elements[elementIndex].BringForward(1);
        if (ElementSelected != null)
            ElementSelected.Invoke (elements[elementIndex]);
        MasterAudio.PlaySound (scrollSound);
        MaintainButtons ();
    }

    public void ScrollNext () {
        // Increments first and undoes it past the end, so at the last element nothing happens: no
        // events and no sound.
        currentIndex++;
   
        if (currentIndex >= elements.Count) {
            currentIndex--;
            return;
        } else {
            elements[currentIndex - 1].SendToBack (1);
        }
        ScrollToElement (currentIndex);
    }

    public void ScrollPrevious () {
        // Mirrors ScrollNext: at index 0 the step is undone and nothing is raised.
        currentIndex--;
        if (currentIndex < 0) {
            currentIndex++;
            return;
        } else {
            elements[currentIndex + 1].SendToBack (1);
        }

            ScrollToElement (currentIndex);

     
    }

    void DragEnded () {
       
        DragEnd.Invoke ();
        
     
    }
    public void OnScroll (PointerEventData eventData) {
        Vector2 scrollDelta = eventData.scrollDelta;
        // A positive y wheel delta steps to the next element. With a sensitivity of 100, a delta
        // of (0,120) steps once and (0,50) does nothing.
        if (scrollDelta.magnitude >= mouseScrollSensivity) {
            if (scrollDelta.y > 0) {
                ScrollNext ();
 
            } else {

                ScrollPrevious ();
             
            }

        }
    }
    #endregion
}
