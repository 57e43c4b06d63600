/*
 * Player-controlled Unit. Each frame while alive, it reads steering from the selected analog
 * controller and drains boost while the boost button is held. It also runs a five-second countdown
 * while outside the play area, all before the base Unit moves and eats. Spawning, level-ups and
 * death update GameScreen, the following camera and GameManager.
 */
using UnityEngine;

public class PlayerUnit : Unit
{
    public const float OutsideAreaTime = 5f;

    private bool m_CountingDown;
    private float m_CountDown;

    public override void InitializeWithPoint(int index, string name, Vector2 position, Vector2 direction, int skinIndex, Color skinColor, Color outlineColor, int point, int mass, int kill)
    {
        base.InitializeWithPoint(index, name, position, direction, skinIndex, skinColor, outlineColor, point, mass, kill);

        m_CountingDown = false;
        GameScreen.Instance.SetBoostBarFill(1f);
        // Base initialization has already set Level from the starting mass, so a head start above
        // level 1 zooms the camera out at spawn.
        if (Level > 1)
        {
            FollowingCamera.instance.ZoomOut(Level);
        }
    }

    protected override void Update()
    {
        if (IsAlive)
        {
            Steer();
            Boost();
            CheckArea();
        }

        // Input runs first, so the base movement uses this frame's direction and boost state.
        base.Update();
    }

    #region Control
    private void Steer()
    {
        GameObject controllerObject = GameManager.Instance.SelectedControllerType == ControllerType.STATIC ? GameScreen.Instance.staticController : GameScreen.Instance.dynamicController;
        AnalogController controller = controllerObject.GetComponent<AnalogController>();

        // Inactive or zero input keeps the previous direction, so the unit never stops moving.
        if (controller.analogData.isActive && controller.analogData.direction != Vector2.zero)
        {
            m_MoveDirection = controller.analogData.direction.normalized;
        }
    }

    private void Boost()
    {
        BoostButton boostButton = GameScreen.Instance.boostButton.GetComponent<BoostButton>();

        if (boostButton.IsTouching && BoostTime > 0)
        {
            BoostEnabled = true;
            // Clamped at zero: with 0.02 s left and a 0.033 s frame, BoostTime becomes 0, and the
            // next frame takes the else branch.
            BoostTime = Mathf.Max(0f, BoostTime - Time.deltaTime);
            GameScreen.Instance.SetBoostBarFill(BoostTime / MaxBoostTime);
        }
        else
        {
            BoostEnabled = false;
        }
    }

    protected override void OnLevelUp()
    {
        // Each level-up refills boost to MaxBoostTime, in addition to the camera zoom.
        BoostTime = MaxBoostTime;
        GameScreen.Instance.SetFullBoost();
        FollowingCamera.instance.ZoomOut(Level);
    }
    #endregion

    #region Area
    private void CheckArea()
    {
        if (AmIOutsideofArea())
        {
            // The countdown resets only on the frame the unit leaves the area, so leaving,
            // returning and leaving again restarts it at 5 seconds.
            if (!m_CountingDown)
            {
                m_CountingDown = true;
                m_CountDown = OutsideAreaTime;
                GameScreen.Instance.SetCountDownStatus(true);
            }

            m_CountDown = Mathf.Max(0f, m_CountDown - Time.deltaTime);
            GameScreen.Instance.UpdateCountDown(m_CountDown);

            if (m_CountDown <= 0f)
            {
                // Die() passes a null killer, so FinishGame reports a non-kill death with an empty
                // killer name.
                Die();
            }
        }
        else if (m_CountingDown)
        {
            m_CountingDown = false;
            GameScreen.Instance.SetCountDownStatus(false);
        }
    }
    #endregion

    public override void Die(Transform killer)
    {
        // The guard keeps a second Die call from reporting FinishGame twice.
        if (!IsAlive)
        {
            return;
        }

        base.Die(killer);

        m_CountingDown = false;
        GameScreen.Instance.SetCountDownStatus(false);

        // A non-null killer must carry a Unit component for its name to be read.
        string killerName = killer != null ? killer.GetComponent<Unit>().Name : "";
        GameManager.Instance.FinishGame(killer != null, killerName, Level, Point);
    }
}
