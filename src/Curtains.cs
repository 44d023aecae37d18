/*
 * Slides a pair of curtain images together to close over the screen and apart to open, driven by
 * one shared vertical offset. The curtains start open. OpenCurtains or CloseCurtains sets a target
 * offset, and Update moves toward it at a constant rate each frame and repositions both images.
 * When the target is reached, the movement stops and CurtainsChanged is raised with whether the
 * curtains moved up.
 */
using UnityEngine;

public class Curtains : MonoBehaviour {

	UIContainer _container;

	UI3DIcon _top;
	UI3DIcon _bottom;
	
	//Moving settings
    static float UPMOST_HEIGHT = 1;
    static float LOWERMOST_HEIGHT = -0.5f;
    /// <summary>
    /// The offset travels 1.5 between open (1) and closed (-0.5); over 0.75 seconds, that gives
    /// MOVE_RATE = 2 per second.
    /// </summary>
    static float DISTANCE_TO_MOVE = UPMOST_HEIGHT - LOWERMOST_HEIGHT;
    static float SECONDS_TO_CHANGE = 0.75f;

    static float MOVE_RATE = DISTANCE_TO_MOVE / SECONDS_TO_CHANGE;

    /// <summary>
    /// Current and target offset, added to both images' base heights; _isFinished stops Update once
    /// the target is reached.
    /// </summary>
    float _offset;
    float _desiredOffset;
    bool _isFinished;

    //Delegates
    public delegate void CurtainChangeHandler(bool movedUp);
    public event CurtainChangeHandler CurtainsChanged;

    public static Curtains CreateCurtains() {
        GameObject go = new GameObject("Curtains");
        Curtains curtains = go.AddComponent<Curtains>();
        
        return curtains;
    }

    void Awake() {
        _isFinished = true;
        _offset = UPMOST_HEIGHT;

        _container = UIContainer.CreateContainer();
        _top = UI3DIcon.Create3DIcon("UITextures/Curtains/curtain_top");
        _bottom = UI3DIcon.Create3DIcon("UITextures/Curtains/curtain_bottom");

        _top.SetPixelDimensions(UIManager.EXPECTED_WIDTH + 128, UIManager.EXPECTED_HEIGHT + 128 + 32);
        _bottom.SetPixelDimensions(UIManager.EXPECTED_WIDTH + 128, 128);

        _top.SetCanBeHit(false);
        _bottom.SetCanBeHit(false);

        _top.SetRelativeScreenPosition(new Vector2(0.5f, 1 ), 0.1f);
        _bottom.SetRelativeScreenPosition(new Vector2(0.5f, 0.425f), 0.1f);

        _top.gameObject.transform.parent = _container.transform;
        _bottom.gameObject.transform.parent = _container.transform;

        _container.transform.parent = this.transform;

        _container.Show();
        _container.CalculateContainerSettings();

        UpdatePositions();
    }

    void UpdatePositions() {
        // Both images shift by the same offset. When open (1), the top sits at 2 and the bottom at
        // 1.325; when closed (-0.5), they sit at 0.5 and -0.175.
        _top.SetRelativeScreenPosition(new Vector2(0.5f, 1 + _offset), 20);
        _bottom.SetRelativeScreenPosition(new Vector2(0.5f, 0.325f + _offset), 20);
    }

    void Update() {
        if (_isFinished) { return; }


        // Direction comes from comparing the current offset with the target. Overshoot is clamped
        // to the target, which keeps AreOpen's exact comparison valid, and a downward, closing
        // move reports false.
        if (_offset > _desiredOffset) {
            _offset -= MOVE_RATE * Time.deltaTime;

            if (_offset <= _desiredOffset) {
                _offset = _desiredOffset;
                _isFinished = true;

                if (CurtainsChanged != null) { CurtainsChanged(false); }
            }

        } else {
            // When the target already equals the current offset, this branch runs, clamps at once
            // and still raises the event with true.
            _offset += MOVE_RATE * Time.deltaTime;

            if (_offset >= _desiredOffset) {
                _offset = _desiredOffset;
                _isFinished = true;

                if (CurtainsChanged != null) { CurtainsChanged(true); }
            }
        }

        UpdatePositions();
    }

    public bool AreOpen() {
        // Exact float equality holds because reaching the top clamps the offset to exactly
        // UPMOST_HEIGHT. It is true at start and false while moving.
        return _offset == UPMOST_HEIGHT;
    }

    public void OpenCurtains() {
        _desiredOffset = UPMOST_HEIGHT;
        _isFinished = false;
    }

    public void CloseCurtains() {
        _desiredOffset = LOWERMOST_HEIGHT;
        _isFinished = false;
    }
}
