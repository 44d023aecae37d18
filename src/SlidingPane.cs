/*
 * Slides a container at constant velocity over a set time, optionally holding and then sliding
 * back. InitializeSlider turns the displacement into a per-second velocity and hides the pane.
 * StartSlide shows it and starts the inward slide. Update advances a progress clock each frame and
 * moves the pane by velocity times the clock's change. Sliding back waits out the delay, runs the
 * clock down to zero, raises AnimationFinished and then destroys or hides the pane.
 */
using UnityEngine;

public class SlidingPane : UIContainer
{
    // configurable private members
    protected float _delayTime;

    protected Vector2 _moveVector;
    protected float _arrivalTime;

    protected float _paneLevel;

    // should we slide back once we've slid in?
    protected bool _doRetract;

    // Am I sliding?
    protected bool _isSliding;

    // What direction am I sliding in/out
    protected bool _isSlidingIn;

    // How long have I arrived?
    protected float _currentArrivalTime;

    // How long have I been delayed?
    protected float _currentDelay;

    private bool _destroyWhenFinished;

    protected override void InitializeElement()
    {
        _isSliding = false;
        _isSlidingIn = true;
        _currentArrivalTime = 0.0f;
        _currentDelay = _delayTime;
    }

    public void InitializeSlider(Vector2 start, Vector2 end, float timeToArrive, float delayTime, float paneLevel, bool retract)
    {
        _arrivalTime = timeToArrive;
        _paneLevel = paneLevel;
        _doRetract = retract;
        _delayTime = delayTime;

        // Only the difference of start and end is used, so the pane's current position is the
        // origin; from (0, 0) to (0.5, 0) in 2 seconds gives a velocity of 0.25 per second.
        _moveVector = end - start;
        _moveVector.x /= _arrivalTime;
        _moveVector.y /= _arrivalTime;

        // Moving by zero re-applies the position at _paneLevel; SetCanBeShown(false) keeps the
        // pane hidden until StartSlide.
        UpdatePosition(0.0f);
        SetCanBeShown(false);
    }

    public void InitializeSlider(Vector2 moveVector, float timeToArrive, float delayTime, float paneLevel, bool retract)
    {
        _arrivalTime = timeToArrive;
        _paneLevel = paneLevel;
        _doRetract = retract;
        _delayTime = delayTime;

        _moveVector = moveVector;
        _moveVector.x /= _arrivalTime;
        _moveVector.y /= _arrivalTime;

        UpdatePosition(0.0f);
        SetCanBeShown(false);
    }

    public void StartSlide(bool destroyOnFinish = false)
    {
        SetCanBeShown(true);
        _isSliding = true;
        _isSlidingIn = true;
        // The delay is reset on every start, so each run holds for the full _delayTime before
        // sliding back.
        _currentDelay = _delayTime;

        _destroyWhenFinished = destroyOnFinish;

        Show();
    }

    /// <summary>
    /// Switches to the outward phase; Update waits out the remaining _currentDelay before the clock
    /// runs down.
    /// </summary>
    public void FinishSlide(bool destroyOnFinish = false) 
    {
        _isSliding = true;
        _isSlidingIn = false;

        _destroyWhenFinished = destroyOnFinish;
    }

    public void ResetSlide()
    {
        // Only the clock and the flag are reset; the pane stays where it is.
        _currentArrivalTime = 0.0f;
        _isSliding = false;
    }

    public static SlidingPane CreateSlidingPane()
    {
        SlidingPane slider = (MonoBehaviour.Instantiate(AssetLoader.Load("UI/SlidingPane", typeof(GameObject))) as GameObject).GetComponent<SlidingPane>();
        slider.Initialize();
        return slider;
    }

    public void Update()
    {
        if (!_isSliding)
        {
            return;
        }

        // The pane moves by the clock's actual change, so clamping stops it exactly at the target
        // or origin: with a 1-second arrival and a 0.3-second frame at 0.9, the clock stops at 1.0
        // and the pane moves only 0.1 seconds' worth.
        float oldArrivalTime = _currentArrivalTime;

        // If we are sliding in, just make the traversal
        if (_isSlidingIn)
        {
            _currentArrivalTime += Time.deltaTime;
            if (_currentArrivalTime >= _arrivalTime)
            {
                _currentArrivalTime = _arrivalTime;

                // If we should retract, finish the slide
                if (_doRetract)
                {
                    FinishSlide(_destroyWhenFinished);
                }

                // else we are finished sliding
                else
                {
                    _isSliding = false;
                }
            }
        }
        // else we are waiting to slide out.
        else
        {
            _currentDelay -= Time.deltaTime;
            if (_currentDelay <= 0.0f)
            {
                _currentDelay = 0.0f;
                _currentArrivalTime -= Time.deltaTime;
                if (_currentArrivalTime <= 0.0f)
                {
                    // finished sliding!
                    _currentArrivalTime = 0.0f;
                    _isSliding = false;

                    SetCanBeShown(false);
                    UIEvent e = UIManager.GetInstance().GetNextUIEvent();
                    e.Init(UIEventType.AnimationFinished);
                    e.SetSource(this);
                    NotifyListeners(e, true);

                    // AnimationFinished is raised before the pane is destroyed or hidden, so
                    // listeners still find it.
                    if (_destroyWhenFinished)
                    {
                        DestroyElement();
                    }
                    else
                    {
                        Hide();
                    }
                }
            }
        }

        UpdatePosition(_currentArrivalTime - oldArrivalTime);
    }

    /// <summary>
    /// Reports the configured pane level in place of the base class's level.
    /// </summary>
    public override float GetLevel()
    {
        return _paneLevel;
    }

    public void UpdatePosition(float deltaTime)
    {
        Vector2 update = _moveVector * deltaTime;
        SetRelativeScreenPosition(GetRelativeScreenPosition()+ update, _paneLevel);
    }

    public bool IsSliding()
    {
        return _isSliding;
    }
}
