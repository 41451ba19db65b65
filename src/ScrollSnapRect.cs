/*
 * Turns a ScrollRect into a paged view that snaps its content so the nearest page's pivot lines up
 * with this object's pivot. Init or the Pages setter fills the page list and runs jumpToStartPage,
 * which places the start page over two frames. Each Update finds the closest active page and
 * raises pageChangeEvent when it changes. Once the user lets go and the scroll slows, Update picks
 * a target page and moves the content toward it using getTargetPosition. Buttons, LerpToPage and
 * the CurrentPageIndex setter drive the same targetPage and lerping state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Collections;

[RequireComponent(typeof(ScrollRect))]
public class ScrollSnapRect : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
	[SerializeField]
	private bool initOnStart = false;

	[SerializeField]
	[Tooltip("Set starting page index - starting from 0")]
	private int startingPage = 0;

	[Tooltip("Button to go to the previous page (optional)")]
	[SerializeField]
	private Button prevButton;

	[SerializeField]
	[Tooltip("Button to go to the next page (optional)")]
	private Button nextButton;

	[SerializeField]
	[Tooltip("Container with page images (optional)")]
	private Transform pageSelectionIcons;

	[SerializeField]
	[Range(0,1)]
	private float lerpRate = 0.12f;

	[SerializeField]
	private float minVelocityBeforeLerp = 300f;

	[Tooltip("If the distance to the closest page is less than this value, we may reverse direction to return to that page")]
	[SerializeField]
	private float snapBackThreshold = 1f;

	[SerializeField]
	private float minDragDistanceForSwooshSound = 30f;

	[SerializeField]
	private AudioClip swipeSound;

	[SerializeField]
	private UnityEvent pageChangeEvent = new UnityEvent();
	public UnityEvent PageChangeEvent {
		get { return pageChangeEvent; } 
	}


	private ScrollRect scrollRectComponent;
	private RectTransform container;
	private RectTransform targetPage;
	private RectTransform currentPage;
	private List<RectTransform> pages = new List<RectTransform>();

	private int currentPageIndex;

	public int CurrentPageIndex { get {
			return currentPageIndex;
		}
		// Setting moves the content to the page at once, without lerping, and throws for indices
		// outside the page list.
		set {
			if (value < 0 || value >= pages.Count) {
				throw new System.ArgumentOutOfRangeException ();
			}

			currentPageIndex = value;
			currentPage = pages[value];

			Vector2 currentPosition;
			float distance;
			Vector2 targetPosition = getTargetPosition (currentPage, out currentPosition, out distance); 

			container.transform.position = targetPosition;

			refreshButtons();
			pageChangeEvent.Invoke();
		}
	}

	public ICollection<RectTransform> Pages { get {
			return pages.AsReadOnly ();
		}
		// Replaces the list and restarts the start-page jump; StopAllCoroutines also ends any
		// other coroutine running on this component.
		set {
			pages.Clear ();
			pages.AddRange (value);
			StopAllCoroutines ();
			StartCoroutine (jumpToStartPage ());
		}
	}

	private bool dragging;
	private bool lerping;

	private AudioSource audioSource;

	/// <summary>
	/// Auto-initializes only when initOnStart is set; jumpToStartPage calls Init itself if it runs
	/// first.
	/// </summary>
	private void Start(){
		if (scrollRectComponent == null && initOnStart)
			Init ();
	}

	public void Init ()
	{
		audioSource = GetComponent<AudioSource>();
		scrollRectComponent = GetComponent<ScrollRect> ();
		container = scrollRectComponent.content;

		// Pages given through the Pages setter are kept.
		if (pages.Count == 0)
			InitPages ();

		StartCoroutine (jumpToStartPage ());

		if (nextButton)
		{
			nextButton.onClick.AddListener(() => NextScreen());
		}

		if (prevButton)
		{
			prevButton.onClick.AddListener(() => PreviousScreen());
		}
	}

	private IEnumerator jumpToStartPage ()
	{
		if (scrollRectComponent == null) {
			Init ();
		} 

		// dragging stays true until the next OnEndDrag, so Update does not start its own snap
		// before the user has dragged once.
		lerping = false;
		dragging = true;
		approximateJumpToPage (startingPage);

		//disable scrollrect so that it can initialize and do its magic
		scrollRectComponent.enabled = false;
		if(pages.Count > 0)
		{
			// Runs twice with a frame between, each time setting both the normalized position and
			// the exact page position.
			for (int i = 0; i < 2; i++) {
				approximateJumpToPage (startingPage);
				CurrentPageIndex = startingPage;
				yield return null;
			}
		}
		scrollRectComponent.enabled = true;
	}

	/// <summary>
	/// The normalized position is index over the last index; e.g. index 2 of 5 pages gives 2/4 =
	/// 0.5, and a single page divides by 1 instead of 0.
	/// </summary>
	private void approximateJumpToPage (int index)
	{
		if (pages.Count == 0)
			return;
		
		if (scrollRectComponent.horizontal) {
			scrollRectComponent.horizontalNormalizedPosition = (float)index / Mathf.Max(1, pages.Count - 1);
		}
		if (scrollRectComponent.vertical) {
			scrollRectComponent.verticalNormalizedPosition = (float)index / Mathf.Max(1, pages.Count - 1);
		}
	}


	/// <summary>
	/// Every child becomes a page unless it has a LayoutElement with ignoreLayout set.
	/// </summary>
	private void InitPages()
	{
		for (int i = 0; i < container.childCount; i++)
		{
			RectTransform rt = container.GetChild(i).GetComponent<RectTransform>();
			LayoutElement le = rt.GetComponent<LayoutElement>();
			if(le == null || !le.ignoreLayout) { pages.Add(rt); }
		}
	}

	private void Update(){
		// Runs before the init check, so currentPage follows the content even while
		// scrollRectComponent is null.
		RectTransform closestPage = getClosestPage();
		
		if (currentPage != closestPage)
		{
			currentPage = closestPage;
			currentPageIndex = pages.IndexOf(currentPage);
			pageChangeEvent.Invoke();
			refreshButtons();
		}
			
		if (scrollRectComponent == null)
			return;

		if (!dragging && !lerping && currentPage != null && !Input.GetMouseButton (0)) {
			if (scrollRectComponent.velocity.magnitude < minVelocityBeforeLerp) {
				Vector3 scrollPosition = this.transform.TransformPoint(Vector3.zero);
				// A tenth of the scroll velocity, turned into world space, is used as a look-ahead
				// offset. If adding it to a page's position brings that page closer, the scroll is
				// heading toward it.
				Vector3 velocity = ((this.transform.TransformPoint(scrollRectComponent.velocity) - scrollPosition)/10f);

				Vector3 pagePosition = currentPage.TransformPoint(Vector3.zero);
				float distanceFromScrollToPage = Vector3.Distance(scrollPosition, pagePosition);
				float distanceToTestPosition = Vector3.Distance(scrollPosition, pagePosition + velocity);
		
				// Within 0.1 world units, the content counts as already on the page.
				if (distanceFromScrollToPage > 0.1f ) {
					targetPage = currentPage;

					//if the velocity is moving away from the page, check for cases where we might want to reverse direction
					if(distanceToTestPosition > distanceFromScrollToPage)
					{
						// The next page is tried before the previous one; if neither is
						// approached, the current page stays the target.
						bool foundNextPage = false;
						if(currentPageIndex < pages.Count - 1) {
							RectTransform nextPage = pages[currentPageIndex + 1];
							Vector3 nextPagePosition = nextPage.TransformPoint(Vector3.zero);
							float distanceFromScrollToNextPage = Vector3.Distance(scrollPosition, nextPagePosition);

							float distanceToNextTestPosition = Vector3.Distance(scrollPosition, nextPagePosition + velocity);

							//switch to the next page if it's closer to our current position
							if(distanceToNextTestPosition < distanceFromScrollToNextPage)
							{
								targetPage = nextPage;
								foundNextPage = true;
							}
						}
					
						if(!foundNextPage && currentPageIndex > 0) {
							RectTransform prevPage = pages[currentPageIndex - 1];
							Vector3 prevPagePosition = prevPage.TransformPoint(Vector3.zero);
							float distanceFromScrollToPrevPage = Vector3.Distance(scrollPosition, prevPagePosition);

							float distanceToPrevTestPosition = Vector3.Distance(scrollPosition, prevPagePosition + velocity);

							//switch to the previous page if it's closer to our current position
							if(distanceToPrevTestPosition < distanceFromScrollToPrevPage)
							{
								targetPage = prevPage;
								foundNextPage = true;
							}
						}
					}

					// An inactive target falls back to the current page, and lerping is still set,
					// so Update then moves toward the current page.
					if(targetPage.gameObject.activeInHierarchy)
					{ 
						lerpToPage (targetPage);
					}
					else
					{
						targetPage = currentPage;
					}

					lerping = true;
				}
			}
		}

		if (lerping) {
			Vector2 currentPosition;
			float distance;
			Vector2 targetPosition = getTargetPosition (targetPage, out currentPosition, out distance); 

			// At 60 fps the factor equals lerpRate, e.g. 0.12 covers 12% of the remaining gap per
			// frame; at 30 fps it doubles to 0.24.
			Vector2 damp = Vector2.Lerp (currentPosition, targetPosition, lerpRate*60f*Time.deltaTime);

			container.transform.position = damp;

			// Stops under 1.1 units and clears the velocity, so the ScrollRect's inertia does not
			// carry the content off the page afterwards.
			if (Mathf.Abs (distance) < 1.1) {
				lerping = false;
				scrollRectComponent.velocity = Vector2.zero;
			}
		}
	}

	/// <summary>
	/// Returns the container position shifted by the vector from the page's pivot to this object's
	/// pivot, on the enabled axes only. The distance is that vector's full length, even on a
	/// single-axis scroll.
	/// </summary>
	protected Vector2 getTargetPosition (RectTransform pageToScrollTo, out Vector2 currentPosition, out float distance) {
		Vector3 scrollPosition = this.transform.TransformPoint(Vector3.zero);

		currentPosition = container.transform.position;

		//movement with offsets instead of world space movement works better for non m:1 CSF values
		Vector3 pagePosition = pageToScrollTo.TransformPoint(Vector3.zero);
		Vector3 movement = scrollPosition - pagePosition;

		distance = movement.magnitude;

		Vector2 target = currentPosition;
		if (scrollRectComponent.horizontal)
			target.x += movement.x;
		if (scrollRectComponent.vertical)
			target.y += movement.y;

		return target;
	}

	private void SetPage(int index){
		index = Mathf.Clamp(index, 0, pages.Count-1);
		CurrentPageIndex = index;
	}

	/// <summary>
	/// Clamps the index, so Next past the last page or Previous before the first does nothing. The
	/// swipe sound and the lerp start only when the index actually changes.
	/// </summary>
	public void LerpToPage (int index) {
		index = Mathf.Clamp(index, 0, pages.Count - 1);

		if (currentPageIndex != index) {
			if (audioSource != null && swipeSound != null) {
				audioSource.PlayOneShot (swipeSound);
			}

			lerpToPage (pages [index]);
		}
	}

	private void lerpToPage(RectTransform page) {
		targetPage = page;
		lerping = true;
	}

	private void NextScreen()
	{
		LerpToPage(CurrentPageIndex + 1);
	}

	private void PreviousScreen()
	{
		LerpToPage(CurrentPageIndex - 1);
	}




	/// <summary>
	/// Measures only active pages and returns null when none are active; Update then sets
	/// currentPage to null and currentPageIndex to -1.
	/// </summary>
	private RectTransform getClosestPage() {
		Vector3 scrollPosition = this.transform.TransformPoint(Vector3.zero);

		float smallestDistance = float.MaxValue;
		RectTransform result = null;
		foreach (RectTransform page in pages) { 
			if(page.gameObject.activeInHierarchy) {
				Vector3 pagePosition = page.TransformPoint (Vector3.zero);

				float distanceFromScrollToPage = Vector3.Distance (scrollPosition, pagePosition);
				if (distanceFromScrollToPage < smallestDistance) {
					smallestDistance = distanceFromScrollToPage;
					result = page;
				}
			}
		}
		return result;
	}


	public void OnBeginDrag(PointerEventData eventData)
	{
		// Cancels a running snap so the lerp does not move the content against the drag.
		dragging = true;
		lerping = false;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		// The swoosh plays only for drags longer than minDragDistanceForSwooshSound screen pixels.
		// Clearing dragging afterwards lets the next Update snap.
		if (Vector2.Distance (eventData.position, eventData.pressPosition) > minDragDistanceForSwooshSound)
		{
			if (audioSource != null) {
				audioSource.PlayOneShot(swipeSound);
			}
		}

		dragging = false;
	}

	/// <summary>
	/// Next is enabled before the last page and Previous after the first; both are off when there
	/// are no pages.
	/// </summary>
	private void refreshButtons()
	{
		if (nextButton != null)
		{
			nextButton.interactable = pages.Count > 0 && (currentPageIndex < pages.Count - 1);
		}

		if (prevButton != null)
		{
			prevButton.interactable = pages.Count > 0 && (currentPageIndex > 0);
		}
	}

}
