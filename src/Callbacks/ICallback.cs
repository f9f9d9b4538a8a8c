/*
 * Pooled callback objects let game code react to ball, brick and board events. Event callbacks are
 * not registered at once: AddCallback and RemoveCallback queue them, and Update later moves them
 * into or out of one dictionary per event kind, keyed by CallbackID. Per-ball callbacks are queued
 * as CallbackWrap records and applied to the ball's own lists in the same Update. Each On...
 * dispatch method first runs the ball's own listeners, newest first, then every global listener of
 * that kind. Removing a callback releases it back to the pool, so the caller must drop its
 * reference afterwards.
 */
namespace App.Scripts.Custom.Callbacks
{
  using App.Scripts.Custom.Manager.Ball;
  using App.Scripts.Custom.Manager.Board;
  using App.Scripts.Custom.Manager.Brick;
  using App.Scripts.Utility;
  using GameFramework;
  using System.Collections.Generic;

  /// <summary>
  /// Root of every pooled callback; CallbackID is the key under which the registry stores the
  /// callback, and Priority starts at 100.
  /// </summary>
  public abstract class ACallback : IReference
  {
    public          int CallbackID;
    public          int Priority = 100;

    /// <summary>
    /// Takes an instance from the GameFramework reference pool and gives it a new ID from the
    /// shared counter. The ID is set before OnAcquire runs, so an override can already read
    /// CallbackID.
    /// </summary>
    public static T Acquire<T>() where T : ACallback, new()
    {
      var callback = ReferencePool.Acquire<T>();
      callback.CallbackID = CallBackIDGenerator.GetAndAdd(1);
      callback.OnAcquire();
      return callback;
    }

    /// <summary>
    /// Keeps an ID the caller chose. The maps store by ID with an indexer, so a second callback of
    /// the same kind with the same ID replaces the first at the next Update.
    /// </summary>
    public static T Acquire<T>(int callbackID) where T : ACallback, new()
    {
      var callback = ReferencePool.Acquire<T>();
      callback.CallbackID = callbackID;
      callback.OnAcquire();
      return callback;
    }

    /// <summary>
    /// Hands the object back to the pool, which calls Clear on it; the instance may then be handed
    /// out again by a later Acquire.
    /// </summary>
    public void Release()
    {
      ReferencePool.Release(this);
    }

    public virtual void Clear()
    {
    }

    public virtual void OnAcquire()
    {
    }

    /// <summary>
    /// One counter, seeded with 1000, shared by all subclasses, so IDs from Acquire&lt;T&gt;() do
    /// not collide across callback kinds.
    /// </summary>
    private static AtomicInt CallBackIDGenerator = new(1000);
  }

  /// <summary>
  /// A pending per-ball add or remove, kept in UpdateList until ACallbacks.Update applies it; it is
  /// pooled and released right after use.
  /// </summary>
  public class CallbackWrap : BaseReference<CallbackWrap>
  {
    public BaseBallEntity Ball;
    public AEventCallback Callback;
    public bool IsAdd;

    public static CallbackWrap Acquire(BaseBallEntity ball, AEventCallback callback, bool isAdd)
    {
      var wrap = BaseReference<CallbackWrap>.Acquire();
      wrap.Ball     = ball;
      wrap.Callback = callback;
      wrap.IsAdd    = isAdd;
      return wrap;
    }

    public override void Clear()
    {
      Ball     = null;
      Callback = null;
      IsAdd    = false;
    }
  }

  /// <summary>
  /// Static registry of active callbacks, plus the queues of pending changes that Update applies.
  /// </summary>
  public static class ACallbacks
  {
    private static Dictionary<int, OnBrickDestroyed> OnBrickDestroyedMap = new(4);
    private static Dictionary<int, OnBallHitBrick>   OnBallHitBrickMap   = new(4);
    private static Dictionary<int, OnBallBounce>     OnBallBounceMap     = new(4);
    private static Dictionary<int, OnBoardPopBall>   OnBoardPopBallMap   = new(4);
    private static Dictionary<int, OnBallCritical>   OnBallCriticalMap   = new(4);
    private static Dictionary<int, OnBallMove>       OnBallMoveMap       = new(4);
    private static Dictionary<int, OnBallHitBoard>   OnBallHitBoardMap   = new(4);
    private static Dictionary<int, OnNewBall>        OnNewBallMap        = new(4);

    private static Dictionary<int, AEquipCallback> OnEquipMap = new(4);

    /// <summary>
    /// Changes wait in these lists so that a Call which adds or removes callbacks never alters a
    /// dictionary during a foreach, which would throw.
    /// </summary>
    private static List<AEventCallback> AddList    = new();
    private static List<AEventCallback> RemoveList = new();
    private static List<CallbackWrap>   UpdateList = new();

    /// <summary>
    /// Applies queued changes in a fixed order: global adds, then global removes, then per-ball
    /// changes. Example: a callback added and then removed before one Update is put into its map,
    /// gets OnAddCallback, and is then removed and released, so it never fires.
    /// </summary>
    public static void Update()
    {
      if (AddList.Count > 0)
      {
        foreach (var callback in AddList)
        {
          var id = callback.CallbackID;
          // Dispatch is by runtime type. A kind with no case here, such as OnTakeDamage, goes into
          // no map but still gets OnAddCallback.
          switch (callback)
          {
            case OnBrickDestroyed callbackBrickDestroyed:
              OnBrickDestroyedMap[id] = callbackBrickDestroyed;
              break;
            case OnBallHitBrick callbackBallHitBrick:
              OnBallHitBrickMap[id] = callbackBallHitBrick;
              break;
            case OnBallBounce callbackBallBounce:
              OnBallBounceMap[id] = callbackBallBounce;
              break;
            case OnBoardPopBall callbackBoardPopBall:
              OnBoardPopBallMap[id] = callbackBoardPopBall;
              break;
            case OnBallCritical callbackBallCritical:
              OnBallCriticalMap[id] = callbackBallCritical;
              break;
            case OnBallMove callbackBallMove:
              OnBallMoveMap[id] = callbackBallMove;
              break;
            case OnBallHitBoard callbackBallHitBoard:
              OnBallHitBoardMap[id] = callbackBallHitBoard;
              break;
            case OnNewBall callbackNewBall:
              OnNewBallMap[id] = callbackNewBall;
              break;
          }
          
          // Runs after the map insert, so the callback is already registered when its hook runs.
          callback.OnAddCallback();
        }
        AddList.Clear();
      }

      if (RemoveList.Count > 0)
      {
        foreach (var callback in RemoveList)
        {
          var id = callback.CallbackID;
          switch (callback)
          {
            case OnBrickDestroyed callbackBrickDestroyed:
              OnBrickDestroyedMap.Remove(id);
              break;
            case OnBallHitBrick callbackBallHitBrick:
              OnBallHitBrickMap.Remove(id);
              break;
            case OnBallBounce callbackBallBounce:
              OnBallBounceMap.Remove(id);
              break;
            case OnBoardPopBall callbackBoardPopBall:
              OnBoardPopBallMap.Remove(id);
              break;
            case OnBallCritical callbackBallCritical:
              OnBallCriticalMap.Remove(id);
              break;
            case OnBallMove callbackBallMove:
              OnBallMoveMap.Remove(id);
              break;
            case OnBallHitBoard callbackBallHitBoard:
              OnBallHitBoardMap.Remove(id);
              break;
            case OnNewBall callbackNewBall:
              OnNewBallMap.Remove(id);
              break;
          }
          // Released after leaving the map; the object is back in the pool from here on.
          callback.Release();
        }
        RemoveList.Clear();
      }
      
      // Only hit-brick, move and hit-board callbacks have per-ball lists. Other kinds are not
      // stored on the ball, yet they still get OnAddCallback when added, or are released when
      // removed.
      if (UpdateList.Count > 0)
      {
        foreach (var wrap in UpdateList)
        {
          var ball = wrap.Ball;
          var callback = wrap.Callback;
          if (wrap.IsAdd)
          {
            switch (callback)
            {
              case OnBallHitBrick callbackBallHitBrick:
                ball.OnBallHitBricks.Add(callbackBallHitBrick);
                break;
              case OnBallMove callbackBallMove:
                ball.OnBallMoves.Add(callbackBallMove);
                break;
              case OnBallHitBoard callbackBallHitBoard:
                ball.OnBallHitBoards.Add(callbackBallHitBoard);
                break;
            }
            callback.OnAddCallback();
          }
          else
          {
            switch (callback)
            {
              case OnBallHitBrick callbackBallHitBrick:
                ball.OnBallHitBricks.Remove(callbackBallHitBrick);
                break;
              case OnBallMove callbackBallMove:
                ball.OnBallMoves.Remove(callbackBallMove);
                break;
              case OnBallHitBoard callbackBallHitBoard:
                ball.OnBallHitBoards.Remove(callbackBallHitBoard);
                break;
            }
            // A per-ball removal also returns the callback itself to the pool, not just the wrap.
            callback.Release();
          }
          
          wrap.Release();
        }
        UpdateList.Clear();
      }
    }

    #region Add&Remove

    /// <summary>
    /// Equip callbacks skip the queue and take effect at once. Neither OnEquip nor OnDequip is
    /// invoked here.
    /// </summary>
    public static void AddCallback(AEquipCallback callback)
    {
      OnEquipMap[callback.CallbackID] = callback;
    }

    /// <summary>
    /// Removes the entry by ID and releases the callback in the same step.
    /// </summary>
    public static void RemoveCallback(AEquipCallback callback)
    {
      OnEquipMap.Remove(callback.CallbackID);
      callback.Release();
    }

    /// <summary>
    /// Queued; the callback stays inactive until the next Update.
    /// </summary>
    public static void AddCallback(AEventCallback callback)
    {
      AddList.Add(callback);
    }

    public static void RemoveCallback(AEventCallback callback)
    {
      RemoveList.Add(callback);
    }

    /// <summary>
    /// Wraps the ball and callback so the ball's list changes in Update and not during a dispatch
    /// loop.
    /// </summary>
    public static void AddCallback(BaseBallEntity ball, AEventCallback callback)
    {
      var wrap = CallbackWrap.Acquire(ball, callback, true);
      UpdateList.Add(wrap);
    }

    public static void RemoveCallback(BaseBallEntity ball, AEventCallback callback)
    {
      var wrap = CallbackWrap.Acquire(ball, callback, false);
      UpdateList.Add(wrap);
    }

    #endregion

    #region Call

    public static void OnBrickDestroyed(BaseBrickEntity brick, BaseBallEntity ball)
    {
      foreach (var pair in OnBrickDestroyedMap)
      {
        pair.Value.Call(brick, ball);
      }
    }

    /// <summary>
    /// The ball's own listeners run from last to first, so the most recently added runs first. The
    /// global listeners follow in dictionary enumeration order.
    /// </summary>
    public static void OnBallHitBrick(BaseBrickEntity brick, BaseBallEntity ball)
    {
      if (ball.OnBallHitBricks.Count > 0)
      {
        var list = ball.OnBallHitBricks;
        for (var i = list.Count - 1; i >= 0; i--)
        {
          list[i].Call(brick, ball);
        }
      }

      foreach (var pair in OnBallHitBrickMap)
      {
        pair.Value.Call(brick, ball);
      }
    }

    /// <summary>
    /// Only the global map; bounce callbacks have no per-ball list.
    /// </summary>
    public static void OnBallBounce(BaseBallEntity ball)
    {
      foreach (var pair in OnBallBounceMap)
      {
        pair.Value.Call(ball);
      }
    }

    public static void OnBoardPopBall(BaseBallEntity ball)
    {
      foreach (var pair in OnBoardPopBallMap)
      {
        pair.Value.Call(ball);
      }
    }

    public static void OnBallCritical(BaseBrickEntity brick, BaseBallEntity ball)
    {
      foreach (var pair in OnBallCriticalMap)
      {
        pair.Value.Call(brick, ball);
      }
    }

    /// <summary>
    /// Same order as OnBallHitBrick: the ball's own list in reverse, then the global map.
    /// </summary>
    public static void OnBallMove(BaseBallEntity ball)
    {
      if (ball.OnBallMoves.Count > 0)
      {
        var list = ball.OnBallMoves;
        for (var i = list.Count - 1; i >= 0; i--)
        {
          list[i].Call(ball);
        }
      }

      foreach (var pair in OnBallMoveMap)
      {
        pair.Value.Call(ball);
      }
    }

    /// <summary>
    /// The board entity is passed through unchanged to both the per-ball and the global listeners.
    /// </summary>
    public static void OnBallHitBoard(BaseBoardEntity boardEntity, BaseBallEntity ball)
    {
      if (ball.OnBallHitBoards.Count > 0)
      {
        var list = ball.OnBallHitBoards;
        for (var i = list.Count - 1; i >= 0; i--)
        {
          list[i].Call(boardEntity, ball);
        }
      }

      foreach (var pair in OnBallHitBoardMap)
      {
        pair.Value.Call(boardEntity, ball);
      }
    }

    public static void OnNewBall(BaseBallEntity ball)
    {
      foreach (var pair in OnNewBallMap)
      {
        pair.Value.Call(ball);
      }
    }

    #endregion
  }

  /// <summary>
  /// Callbacks tied to equipping, kept apart from event callbacks and stored with no queue.
  /// </summary>
  public abstract class AEquipCallback : ACallback
  {
    public abstract void OnEquip();

    public abstract void OnDequip();
  }

  /// <summary>
  /// Base for queued event callbacks. OnAddCallback is the hook Update calls once the callback has
  /// been applied.
  /// </summary>
  public abstract class AEventCallback : ACallback
  {
    public virtual void OnAddCallback()
    {
    }
  }

  /// <summary>
  /// The event base classes below have empty Call bodies, so a registered instance of the base type
  /// itself has no effect; subclasses override Call.
  /// </summary>
  public class OnBallBounce : AEventCallback
  {
    public virtual void Call(BaseBallEntity ball)
    {
    }
  }

  public class OnBallCritical : AEventCallback
  {
    public virtual void Call(BaseBrickEntity brick, BaseBallEntity ball)
    {
    }
  }

  public class OnBallHitBoard : AEventCallback
  {
    public virtual void Call(BaseBoardEntity boardEntity, BaseBallEntity ball)
    {
    }
  }

  public class OnBallHitBrick : AEventCallback
  {
    public virtual void Call(BaseBrickEntity brick, BaseBallEntity ball)
    {
    }
  }

  public class OnBallMove : AEventCallback
  {
    public virtual void Call(BaseBallEntity ball)
    {
    }
  }

  public class OnBoardPopBall : AEventCallback
  {
    public virtual void Call(BaseBallEntity ball)
    {
    }
  }

  public class OnBrickDestroyed : AEventCallback
  {
    public virtual void Call(BaseBrickEntity brick, BaseBallEntity ball)
    {
    }
  }

  public class OnNewBall : AEventCallback
  {
    public virtual void Call(BaseBallEntity ball)
    {
    }
  }

  /// <summary>
  /// Pooled payload for a damage event. Clear resets Damage to 0 and drops the Source reference
  /// before the object returns to the pool.
  /// </summary>
  public class OnTakeDamageData : BaseReference<OnTakeDamageData>
  {
    public        int    Damage;
    public static OnTakeDamageData Acquire(int damage, object source = null)
    {
      var data = BaseReference<OnTakeDamageData>.Acquire();
      data.Damage = damage;
      data.Source = source;
      return data;
    }

    public object Source;

    public override void Clear()
    {
      Source = null;
      Damage = 0;
    }
  }

  /// <summary>
  /// A damage callback that takes an extra data argument and has its own OnUpdate and an
  /// OnAddCallback overload with a brick and a byte. ACallbacks neither stores nor dispatches this
  /// kind. isFxOver starts true.
  /// </summary>
  public class OnTakeDamage : AEventCallback
  {
    protected bool isFollowParent;
    protected bool isFxOver = true;
    
    public virtual void Call(BaseBrickEntity brick, BaseBallEntity ball, OnTakeDamageData data)
    {
    }

    public virtual void OnUpdate(BaseBrickEntity brick)
    {
    }

    public virtual void OnAddCallback(BaseBrickEntity brick, byte extraData)
    {
    }

    public override void Clear()
    {
    }
  }
}
