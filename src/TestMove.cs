/*
 * Slides the object sideways toward a dragged finger, and plays a push-down and bounce-back tween
 * when the drag goes downward. A finger-down subscribes the update and up handlers, and the up
 * handler removes both on release. A downward drag of more than 30 pixels starts the push and
 * subscribes OnPop for the next finger-up. BoardState goes from Push to Pop, then back to Normal
 * when the pop tween ends. Update also draws and logs a random direction each frame.
 */
using System.Text;
using App.Scripts.Custom.Manager.Board;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Lean.Touch;
using UnityEngine;

public class TestMove : MonoBehaviour
{
    private Rigidbody2D Rigidbody2D;
    public float CentripetalForce = 0f;
    public float Radius;

    private CircleCollider2D Collider2D;

    private Collider2D[] collider2Ds = new Collider2D[1];

    private Transform CachedTransform;
    private BoardState BoardState;
    float positionY;

    TweenerCore<Vector3, Vector3, VectorOptions> doPush;

    TweenerCore<Vector3, Vector3, VectorOptions> doPop;
    private bool isPush;
    private bool isIn;
    private Camera m_Camera;

    void Awake()
    {
        m_Camera = Camera.main;
        CachedTransform = transform;
        positionY = CachedTransform.position.y;
        Collider2D = CachedTransform.GetComponent<CircleCollider2D>();
        // Both tweens are built once, paused and kept after they finish, so Restart can replay
        // them. Push drops 0.2 units below the Y read here, over 0.1 s.
        doPush = CachedTransform.DOMoveY(positionY - 0.2f, 0.1f)
            .SetAutoKill(false)
            .Pause();
        // Pop returns to the Y from Awake with an elastic ease, then sets BoardState back to
        // Normal.
        doPop = CachedTransform.DOMoveY(positionY, 0.5f)
            .OnComplete(() => { BoardState = BoardState.Normal; })
            .SetEase(Ease.OutElastic, 0.75f)
            .SetAutoKill(false)
            .Pause();
    }

    private void Start()
    {
        LeanTouch.OnFingerDown += LeanTouchOnOnFingerDown;
    }

    private void OnDestroy()
    {
        // The touch events are static, so a destroyed object leaves them.
        LeanTouch.OnFingerDown -= LeanTouchOnOnFingerDown;
        LeanTouch.OnFingerUpdate -= LeanTouchOnOnFingerUpdate;
        LeanTouch.OnFingerUp -= LeanTouchOnOnFingerUp;
        LeanTouch.OnFingerUp -= OnPop;
    }

    private void OnPop(LeanFinger obj)
    {
        isPush = false;

        // Unsubscribes itself, so each push is matched by one pop.
        LeanTouch.OnFingerUp -= OnPop;

        BoardState = BoardState.Pop;
        doPop.Restart();
    }

    void OnPush()
    {
        isPush = true;
        BoardState = BoardState.Push;
        // Pausing pop keeps a running bounce from fighting the new push.
        doPop.Pause();
        doPush.Restart();
    }

    private void LeanTouchOnOnFingerUp(LeanFinger finger)
    {
        LeanTouch.OnFingerUp -= LeanTouchOnOnFingerUp;
        LeanTouch.OnFingerUpdate -= LeanTouchOnOnFingerUpdate;
    }

    private void LeanTouchOnOnFingerDown(LeanFinger finger)
    {
        // These handlers stay subscribed only until the finger-up.
        LeanTouch.OnFingerUpdate += LeanTouchOnOnFingerUpdate;
        LeanTouch.OnFingerUp += LeanTouchOnOnFingerUp;
    }

    StringBuilder sb = new StringBuilder();

    Collider2D[] results = new Collider2D[10];

    private void LeanTouchOnOnFingerUpdate(LeanFinger finger)
    {
        Vector3 vector3 = finger.GetWorldPosition(0f);

        // Moves 15% of the remaining gap per update, e.g. from x 0 toward 10 gives 1.5.
        float x = Mathf.Lerp(CachedTransform.position.x, vector3.x, 0.15f);

        Vector3 position = CachedTransform.position;
        position.x = x;
        CachedTransform.position = position;

        // The start y minus the current y is above 30 only for a downward drag. isPush allows one
        // trigger until OnPop.
        if (!isPush)
            if (finger.StartScreenPosition.y - finger.ScreenPosition.y > 30)
            {
                OnPush();
                LeanTouch.OnFingerUp += OnPop;
            }
    }

    private void Update()
    {
        // Rotating up by a random angle gives a unit-length vector.
        var orientVector = (Quaternion.Euler(0, 0, Random.Range(0f, 360f)) * Vector3.up).ToVector2();

        Debug.DrawLine(Vector3.zero, orientVector);

        print($"dir={orientVector} mag={orientVector.magnitude}");
    }
}
