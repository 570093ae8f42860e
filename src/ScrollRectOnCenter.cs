/*
 * A ScrollRect that snaps the grid child nearest its own position to its horizontal centre. Ending
 * a drag arms a callback that runs OnCenter after inertiaMaxTime seconds of unscaled time, and any
 * further drag disarms it. OnCenter stops scrolling, tweens the content with DOTween so that item
 * lines up with the view's x, enlarges it and reports it through StopScrollCallback. The base
 * LateUpdate is emptied and called at the start of Update instead, so inertia moves the content
 * before the snap timer is checked.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectOnCenter : ScrollRect
{
    public Action<GameObject> StopScrollCallback;
    
    [SerializeField] public float inertiaMaxTime = 0.5f;

    [SerializeField]  public GridLayoutGroup GridLayoutGroup;
    
    public bool IsDrag { get; private set; }
    
    public Transform MiddleItem { get; private set; }

    protected override void Awake()
    {
        // Overwrites any serialized value, searching the content object and its children.
        GridLayoutGroup = content.GetComponentInChildren<GridLayoutGroup>();
        // Centres at once, so the content must already hold the grid and its items; base.Awake is
        // not called.
        OnCenter(null);
    }
    
    private float _scrolledTime;
    private Action<GameObject> _stopScrollCallback;
    public override void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        // Arms the snap with the timer restarted from zero.
        _stopScrollCallback = OnCenter;
        _scrolledTime = 0;
        IsDrag = false;
    }
    
    public override void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDrag(eventData);
        // Each drag frame drops a centring armed by an earlier drag, so centring counts only from
        // the moment this drag ends.
        _stopScrollCallback = null;
        _scrolledTime = 0;
        IsDrag = true;
    }

    protected override void LateUpdate() { }

    private void Update()
    {
        // Runs the base LateUpdate here, since the override above is empty.
        base.LateUpdate();
        if (_stopScrollCallback != null)
        {
            // Example: with inertiaMaxTime 0.5 at 60 frames per second, the snap fires about 31
            // frames after release.
            if (this._scrolledTime >= inertiaMaxTime)
            {
                _stopScrollCallback(this.transform.gameObject);
                _stopScrollCallback = null;
                return;
            }
            this._scrolledTime += Time.unscaledDeltaTime;
        }
    }

    private void OnCenter(GameObject obj)
    {
        // Items farther than 10000 are never chosen, and MiddleItem keeps its previous value when
        // the grid has no children.
        float dis = 10000;
        for (int i = 0; i < GridLayoutGroup.transform.childCount; i++)
        {
            Transform trans = GridLayoutGroup.transform.GetChild(i);

            // Full 3D world distance, although only x is corrected below.
            float dis1 = Vector3.Distance(trans.position, transform.position);
            if (dis > dis1)
            {
                dis = dis1;
                MiddleItem = trans;
            }
        }

        StopMovement();
        
        if (MiddleItem != null)
        {
            // Example: view at x 400 and item at x 520 shift the content by -120.
            float parentDistance = this.transform.position.x - MiddleItem.position.x;

            Vector3 targetpos = content.transform.position + new Vector3(parentDistance,0,0);
            // The 0.5-second tween moves items, so positions read during it are still changing.
            content.transform.DOMove(targetpos, 0.5f).SetEase(Ease.Linear);
            
            IsDrag = false;
            
            if (StopScrollCallback != null)
            {
                StopScrollCallback(MiddleItem.gameObject);
            }
            
            ChangeSize(MiddleItem);                       
        }

    }

    public void SetIndexCenter(int index)
    {
        // GetChild throws for an index outside 0 to childCount − 1; unlike OnCenter, this fires no
        // StopScrollCallback.
        MiddleItem = GridLayoutGroup.transform.GetChild(index);
        
        if (MiddleItem)
        {
            float parentDistance = this.transform.position.x - MiddleItem.position.x;

            Vector3 targetpos = content.transform.position + new Vector3(parentDistance,0,0);
            content.transform.DOMove(targetpos, 0.5f).SetEase(Ease.Linear);
            
            ChangeSize(MiddleItem);                       
        }
    }

    void ChangeSize(Transform tr)
    {
        for (int i = 0; i < GridLayoutGroup.transform.childCount; i++)
        {
            Transform trans = GridLayoutGroup.transform.GetChild(i);
            // Every item is reset to scale 1 at once, then the chosen one tweens to 1.3 over 0.2
            // seconds.
            trans.localScale = Vector3.one;
        }
        tr.DOScale(Vector3.one * 1.3f, 0.2f);

    }
    
}
