/*
 * Drives a gameplay camera that follows a target character, focuses on an object or point for a
 * timed span, shakes with gamepad vibration, and takes player nudges from camera input. Update
 * counts down the focus and shake timers, then runs focus, shake and offset updates in that order.
 * FixedUpdate runs the follow step, and only while the state is Follow. CalculateTargetPosition
 * builds the follow point from the target, a facing-mirrored middle offset and the player nudge,
 * then clamps it against tagged blocker colliders found by a forward raycast. Play hands the
 * camera to an Animator and suspends both loops until CancelAnimatorPlay.
 */
using UnityEngine;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.DAL;
using XInputDotNetPure;
using Lemon;

public class GamePlayCameraCtr : MonoBehaviour
{
    #region fields
    /// <summary>
    /// Seconds left in the current focus; Update counts it down and clamps it at -1.
    /// </summary>
    private float m_PositionChangeLastTime;
    private CameraPositionChangeState PositionState = CameraPositionChangeState.Follow;
    public Vector3 m_MiddleOffset = new Vector3(2.5f, 0, 0);
    public Transform m_TargetTransform;
    public float m_FollowTime = 0.2f;
    public float m_FollowMinSpeed = 0.1f;
    public int m_Distance = 5;
    public int m_Angle = 20;
    /// <summary>
    /// The middle offset with x mirrored to the target's facing; this, not m_MiddleOffset, is
    /// summed into the follow point.
    /// </summary>
    private Vector3 m_CurrentMiddleOffset = new Vector3(2.5f, 0, 0);
    /// <summary>
    /// Last seen target position, so a facing flip is applied only after the target actually moves.
    /// </summary>
    private Vector3 m_CurrentTargetPosition = Vector3.zero;
    public float CameraSpeed = 0.3f;
    public Camera MaxMapCamera;
    public Camera MinMapCamera;

    private float m_CameraShakeRange = 0;
    private float m_CameraShakeOffsetY = 0;
    private bool m_LastShakeForword = false;
    private bool m_IsCameraFocusSmoothMoving = false;
    private float m_MaxCameraMoveSpeed = 0.1f;
    private Transform m_FocusObjectTransform = null;
    private bool FocusIsEnd = false;

    private float m_ShakeChangeLastTime = 0;
    /// <summary>
    /// Full length of the current shake, kept as the denominator for vibration strength.
    /// </summary>
    private float m_RawShakeChangeLastTime = 1;
    private float m_PreShakeChangeLastTime = 0;

    /// <summary>
    /// Displacement applied by the previous shake frame, subtracted before the next is added so
    /// shakes never accumulate.
    /// </summary>
    private Vector3 ShakeDeltaPos = Vector3.zero;
    public float m_ShakeLostParam = 0.5f;
    public float m_SmoothY = 8;
    public float m_SmoothX = 7;

    private Vector3 m_SmoothFocusRelativePos = Vector3.zero;
    private Vector3 m_FocusObjectPosition = Vector3.zero;

    private bool IsAnimatorControl = false;
    private string CurrentAnimatorStateName = null;
    private float PlayLazyCheckTime = 0f;

    /// <summary>
    /// Unsigned base x of the middle offset; it is re-signed by facing whenever the offset is
    /// restored.
    /// </summary>
    private float OldOffsetX = 0;

    private float IgnorePlayerYSpeedLastTime = 0;

    private Vector3 preTargetPosition = Vector3.zero;

    public GameObject RedEffect;
    private Vector3 CurrentCameraOffset = Vector3.zero;
    #endregion

    #region MonoBehaviour
    void Start()
    {
        // Passing true snaps straight to the follow point instead of lerping toward it.
        CameraFollow(true);
        OldOffsetX = m_MiddleOffset.x;

        MinMapCamera.gameObject.SetActive(true);
    }

    void FixedUpdate()
    {
        if (LGame.IsStop)
            return;

        // While an Animator owns the camera the follow step is skipped; only CancelAnimatorPlay
        // clears this.
        if (CheckAnimatorPlay())
            return;

        CameraFollow(false);
    }

    void Update()
    {
        if (LGame.IsStop == true)
        {
            CancelCameraShake();
            return;
        }

        if (LMapStatus.InGateChange == true)
        {
            CancelCameraShake();
            return;
        }

        // The sound listener tracks the camera in x and y but stays at z 0.
        var sl = LWeather.GetSoundListener();
        if (sl != null)
        {
            sl.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        }

        if (CheckAnimatorPlay())
        {
            CancelCameraShake();
            return;
        }
          
        m_PositionChangeLastTime = m_PositionChangeLastTime - Time.deltaTime;
        m_PositionChangeLastTime = Mathf.Max(-1, m_PositionChangeLastTime);

        // When a focus expires this calls LGame.Resume, including for focuses set with isPauseGame
        // false, then returns to following.
        if (m_PositionChangeLastTime <= 0)
        {
            if (PositionState == CameraPositionChangeState.FocusObj)
            {
                LGame.Resume(gameObject, true);
            }

            PositionState = CameraPositionChangeState.Follow;
        }

        // Keeping last frame's timer lets CameraShake detect the single frame on which it drops
        // from above zero to zero or below.
        m_PreShakeChangeLastTime = m_ShakeChangeLastTime;
        m_ShakeChangeLastTime = m_ShakeChangeLastTime - Time.deltaTime;

        IgnorePlayerYSpeedLastTime -= Time.deltaTime;
        if (IgnorePlayerYSpeedLastTime < 0)
        {
            IgnorePlayerYSpeedLastTime = 0;
        }

        m_ShakeChangeLastTime = Mathf.Max(-1, m_ShakeChangeLastTime); //把值限定在-1以上，无所谓为什么

        // Focus moves the camera before shake adds its displacement on top; the offset nudge is
        // consumed by the next follow step.
        CameraFocus();
        CameraShake();
        CameraOffsetUpdate();
    }
    #endregion

    #region camera shake and focus

    /// <summary>
    ///  设置相机震动，奇数次向左，偶数次向右
    /// </summary>
    /// <param name="shakeTime">这次震动持续的时间(s)</param>
    /// <param name="shakeRange">这次震动的幅度</param>
    /// <param name="shakeOffsetY">这次震动Y方向的偏移量</param>
    /// <param name="decay">震动衰减系数，默认为0.5</param>
    public void SetCameraShake(float shakeTime, float shakeRange, float shakeOffsetY = 0, float decay = 0.5f)
    {
        // Example: range 0.2 and decay 0.5 give x displacements of +0.2, -0.1, +0.05 on successive
        // frames, in a direction set when the previous shake ended.
        m_ShakeChangeLastTime = shakeTime;
        m_CameraShakeRange = shakeRange;
        m_RawShakeChangeLastTime = shakeTime;
        m_CameraShakeOffsetY = shakeOffsetY;
        m_ShakeLostParam = decay;
    }

    /// <summary>
    /// 结束Camera震动，即当进入回合时需要手动结束Camera震动，从而不会影响下一回合的目标选择
    /// </summary>
    public void CancelCameraShake()
    {
        // Zeroing the timer and the raw length together keeps CameraShake from reaching its
        // division on later frames.
        m_ShakeChangeLastTime = 0;
        m_CameraShakeRange = 0;
        m_RawShakeChangeLastTime = 0;
        m_CameraShakeOffsetY = 0;
        m_ShakeLostParam = 0;
        GamePad.SetVibration(PlayerIndex.One, 0, 0);
    }

    /// <summary>
    /// 设置camerafocus位置
    /// </summary>
    /// <param name="focusObjectTransform">聚焦对象</param>
    /// <param name="focusLastTime">聚焦延续时间</param>
    /// <param name="relativeCameraPos">相对于聚焦对线的相机摆放位置</param>
    public void SetCameraFocus(Transform focusObjectTransform, float focusLastTime, Vector3 relativeCameraPos, bool smooth = true, float maxMoveSpeed = 0.1f)
    {
        if (focusObjectTransform == null)
            return;

        FocusIsEnd = false;
        // The transform is stored so CameraFocus re-reads its position each frame and the camera
        // tracks it while it moves.
        m_FocusObjectTransform = focusObjectTransform;
        m_FocusObjectPosition = focusObjectTransform.position;

        m_PositionChangeLastTime = focusLastTime;
        PositionState = CameraPositionChangeState.FocusObj;

        m_IsCameraFocusSmoothMoving = smooth;
        m_SmoothFocusRelativePos = relativeCameraPos;
        m_MaxCameraMoveSpeed = maxMoveSpeed;

        // This overload always pauses the game.
        LGame.Pause(gameObject, true, true);
    }

    /// <summary>
    /// 设置camerafocus位置
    /// </summary>
    /// <param name="focusObject">聚焦目标</param>
    /// <param name="focusLastTime">聚焦持续时间</param>
    /// <param name="relativeCameraPos">聚焦目标与相机的偏移位置</param>
    public void SetCameraFocus(GameObject focusObject, float focusLastTime, Vector3 relativeCameraPos, bool smooth = true, float maxMoveSpeed = 0.1f, bool isPauseGame = true)
    {
        if (focusObject == null)
            return;

        FocusIsEnd = false;
        // Only a position snapshot is stored, so the camera holds on that spot even if the object
        // moves or is destroyed.
        m_FocusObjectTransform = null;      //FocusObject死亡的时候, meshRenderer.transform=null,需要重新获取
        m_FocusObjectPosition = focusObject.transform.position;

        m_PositionChangeLastTime = focusLastTime;
        PositionState = CameraPositionChangeState.FocusObj;
        m_IsCameraFocusSmoothMoving = smooth;
        m_SmoothFocusRelativePos = relativeCameraPos;
        m_MaxCameraMoveSpeed = maxMoveSpeed;

        if (isPauseGame)
        {
            LGame.Pause(gameObject, true, true);
        }
    }

    public void SetCameraFocus(Vector3 focusPosition, float focusLastTime, bool smooth = true, float maxMoveSpeed = 0.1f, bool isPauseGame = true)
    {
        FocusIsEnd = false;
        m_FocusObjectTransform = null;
        m_FocusObjectPosition = focusPosition;

        m_PositionChangeLastTime = focusLastTime;
        PositionState = CameraPositionChangeState.FocusObj;
        m_IsCameraFocusSmoothMoving = smooth;
        // With no relative offset, the camera is moved onto the exact point.
        m_SmoothFocusRelativePos = Vector3.zero;
        m_MaxCameraMoveSpeed = maxMoveSpeed;

        if (isPauseGame)
        {
            LGame.Pause(gameObject, true, true);
        }
    }

    /// <summary>
    /// Places the camera through localPosition, which equals the world position only when the
    /// camera has no parent.
    /// </summary>
    private void CameraFocus()
    {
        if (PositionState != CameraPositionChangeState.FocusObj)
            return;

        // Once a smooth move has arrived on a fixed point, later frames leave the camera alone; a
        // tracked transform keeps being followed.
        if (FocusIsEnd == true && m_FocusObjectTransform == null)
            return;

        if (m_FocusObjectTransform != null)
        {
            m_FocusObjectPosition = m_FocusObjectTransform.position;
        }

        Vector3 DestPosition = m_FocusObjectPosition + m_SmoothFocusRelativePos;

        if (m_IsCameraFocusSmoothMoving == false)
        {
            gameObject.transform.localPosition = DestPosition;
            return;
        }

        // Moves at most m_MaxCameraMoveSpeed units per second; the default 0.1 at 60 frames per
        // second is about 0.0017 units per frame.
        gameObject.transform.localPosition = Vector3.MoveTowards(gameObject.transform.localPosition, DestPosition, m_MaxCameraMoveSpeed * Time.deltaTime);
        if (gameObject.transform.localPosition == DestPosition)
        {
            FocusIsEnd = true;
        }
    }

    /// <summary>
    /// Neither this method nor the later expiry check in Update resumes the game, because the state
    /// is already Follow.
    /// </summary>
    public void CancelCameraFocus()
    {
        PositionState = CameraPositionChangeState.Follow;
        m_FocusObjectTransform = null;
    }


    #endregion

    #region private method
    private void CameraShake()
    {
		// Vibration is cleared every frame, so it lasts only while a running shake sets it again
		// below.
		GamePad.SetVibration(PlayerIndex.One, 0, 0);
        
        if (m_TargetTransform == null)
            return;

        // On the frame the shake ends, the stored displacement is forgotten without being
        // subtracted, and the follow lerp later pulls the camera back.
        if (m_ShakeChangeLastTime <= 0 && m_PreShakeChangeLastTime > 0)
        {
            GamePad.SetVibration(PlayerIndex.One, 0, 0);
            ShakeDeltaPos = Vector3.zero;

            bool IsCharForward = false;
            if (m_TargetTransform.gameObject != null)
            {
                CharCtr charCtr = m_TargetTransform.gameObject.GetComponent<CharCtr>();
                if (charCtr != null)
                {
                    IsCharForward = charCtr.GetCharStateParams().IsCharForword;
                }
            }

            // The next shake's first displacement is +x when the character faces forward and -x
            // otherwise.
            if (IsCharForward == true)
            {
                m_LastShakeForword = false;
            }
            else
            {
                m_LastShakeForword = true;
            }

            
            m_CameraShakeOffsetY = 0;

            return;
        }

        if (m_ShakeChangeLastTime <= 0)
        {
            return;
        }

        transform.position = transform.position - ShakeDeltaPos;

        // The flag sets the sign, and the flip at the end alternates it every frame.
        if (m_LastShakeForword == true)
        {
            m_CameraShakeRange = -1 * Mathf.Abs(m_CameraShakeRange);
        }
        else
        {
            m_CameraShakeRange = Mathf.Abs(m_CameraShakeRange);
        }

		ShakeDeltaPos = new Vector3(m_CameraShakeRange, m_CameraShakeOffsetY, 0);
        transform.position = transform.position + ShakeDeltaPos;
        // Range decays geometrically, so with decay 0.5 it halves each frame regardless of the
        // frame rate.
        m_CameraShakeRange = m_CameraShakeRange * m_ShakeLostParam;

        // Example: 0.25 s left of a 0.5 s shake gives 0.5, so both motors run at 0.3; below 5% of
        // the length vibration stops.
        float valPercent = m_ShakeChangeLastTime / m_RawShakeChangeLastTime;
        if (valPercent < 0.05f)
        {
            valPercent = 0f;
        }

        //新增开关，判断是否震动手柄
        if (SingletonBase<GameSettingManager>.Instance.GameSetting.ShakeTheHandle)
        {
            GamePad.SetVibration(PlayerIndex.One, valPercent * 0.6f, valPercent * 0.6f);
        }

        m_LastShakeForword = !m_LastShakeForword;
        
        // The Y offset flips sign and decays each frame, for example 0.2, then -0.1, then 0.05.
        m_CameraShakeOffsetY = -1 * m_ShakeLostParam * m_CameraShakeOffsetY;
    }

    /// <summary>
    /// Vector3.zero from CalculateTargetPosition means no result, so a follow point lying exactly
    /// at the origin is also skipped.
    /// </summary>
    private void CameraFollow(bool isStart)
    {
        if (m_TargetTransform == null)
            return;

        if (PositionState != CameraPositionChangeState.Follow)
            return;

        Vector3 targetPosition = CalculateTargetPosition();
        if (targetPosition == Vector3.zero)
            return;

        m_CurrentTargetPosition = m_TargetTransform.position;

        // Targets without a Rigidbody are never followed, though CameraFollowStart still snaps to
        // them.
        if (m_TargetTransform.gameObject.GetComponent<Rigidbody>() == null)   //没有刚体无法移动
            return;

        //差值太小就不往目标追赶啦
        if (gameObject.transform.position == targetPosition)
            return;

        if (isStart)
        {
            gameObject.transform.position = targetPosition;
            return;
        }

        // In FixedUpdate deltaTime is the fixed step; at 0.02 s, x and z close 14% of the gap per
        // step and y closes 16%. The z axis uses m_SmoothX.
        float deltaX = Mathf.Lerp(gameObject.transform.position.x, targetPosition.x, m_SmoothX * Time.deltaTime);
        float deltaY = Mathf.Lerp(gameObject.transform.position.y, targetPosition.y, m_SmoothY * Time.deltaTime);
        float deltaZ = Mathf.Lerp(gameObject.transform.position.z, targetPosition.z, m_SmoothX * Time.deltaTime);

        transform.position = new Vector3(deltaX, deltaY, deltaZ);

        preTargetPosition = targetPosition;
    }

    /// <summary>
    /// Returns Vector3.zero when there is no target or the target has no CharCtr.
    /// </summary>
    private Vector3 CalculateTargetPosition()
    {
        if (m_TargetTransform == null)  //场景切换时会有对象被摧毁
            return Vector3.zero;

        //计算相对父角色本地坐标相机的位置
        float Offset_Y = (m_Distance / 1000f) * Mathf.Sin(m_Angle / 360f * 2f) * (m_Distance / 1000f);
        // Both offsets are the square of m_Distance/1000 times the sine or cosine of m_Angle/180
        // radians; defaults 5 and 20 give about 0.0000028 up and 0.0000248 back.
        float Offset_Z = (m_Distance / 1000f) * Mathf.Cos(m_Angle / 360f * 2f) * (m_Distance / 1000f);

        CharCtr charCtr = m_TargetTransform.gameObject.GetComponent<CharCtr>();

        if (charCtr != null)
        {
            // Base offset signed to the current facing, used whenever m_MiddleOffset is restored.
            float fOld_Offset_X = OldOffsetX;
            if (charCtr.GetCharStateParams().IsCharForword == false)
                fOld_Offset_X = -OldOffsetX;

            // Saved so that a blocked frame can undo a facing flip made just below.
            var fOldOffset = m_CurrentMiddleOffset;
            if (m_CurrentTargetPosition != m_TargetTransform.position)
            {
                m_CurrentTargetPosition = m_TargetTransform.position;

                if (charCtr.GetCharStateParams().IsCharForword == false)
                    m_CurrentMiddleOffset = new Vector3(-m_MiddleOffset.x, m_MiddleOffset.y, m_MiddleOffset.z);
                else
                    m_CurrentMiddleOffset = m_MiddleOffset;
            }

            
			Vector3 dest = m_TargetTransform.position + m_CurrentMiddleOffset + CurrentCameraOffset + new Vector3(0, Offset_Y, Offset_Z * -1);

			// Casts 2.5 units along +z from the desired point against the given layer mask,
			// ignoring triggers; any hit means a blocker decides the result.
			var hits = Physics.RaycastAll(dest, Vector3.forward, 2.5f, 4194305, QueryTriggerInteraction.Ignore);
			
            if (hits.Length != 0)
			{
				// A blocked frame keeps the previous mirrored offset instead of flipping it.
				m_CurrentMiddleOffset = fOldOffset;

				Debug.DrawLine(dest, dest + new Vector3(0, 0, 2.5f), Color.green);

				float destX = dest.x;
				float destY = dest.y;

				// Hits are handled in array order, and a later hit overwrites whichever axis an
				// earlier one set.
				for (int i = 0; i < hits.Length; i++)
			    {
					RaycastHit hit = hits[i];
				    // Stop tags freeze an axis at the camera's current coordinate; Top, Bottom,
				    // Left and Right tags clamp it to the blocker's edge, using half its
				    // localScale as the half-extent.
				    if (hit.transform.gameObject.tag == "CameraBlockYStop")
					{
						m_MiddleOffset = new Vector3(fOld_Offset_X, m_MiddleOffset.y, m_MiddleOffset.z);
						m_CurrentMiddleOffset = m_MiddleOffset;
						destY = gameObject.transform.position.y;
					}
					
					else if (hit.transform.gameObject.tag == "CameraBlockYStopTop")
					{
						m_MiddleOffset = new Vector3(fOld_Offset_X, m_MiddleOffset.y, m_MiddleOffset.z);
						m_CurrentMiddleOffset = m_MiddleOffset;
						destY = hit.collider.gameObject.transform.position.y + hit.collider.gameObject.transform.localScale.y / 2;
					}
					
					else if (hit.transform.gameObject.tag == "CameraBlockYStopBottom")
					{
						m_MiddleOffset = new Vector3(fOld_Offset_X, m_MiddleOffset.y, m_MiddleOffset.z);
						m_CurrentMiddleOffset = m_MiddleOffset;
                        destY = hit.collider.gameObject.transform.position.y - hit.collider.gameObject.transform.localScale.y / 2;
					}
					
					else if (hit.transform.gameObject.tag == "CameraBlockXStop")
					{
						m_MiddleOffset = new Vector3(fOld_Offset_X, m_MiddleOffset.y, m_MiddleOffset.z);
						m_CurrentMiddleOffset = m_MiddleOffset;
						destX = gameObject.transform.position.x;
					}
					
					else if (hit.transform.gameObject.tag == "CameraBlockXStopLeft")
					{
						// Edge tags zero the middle offset x, and m_MiddleOffset keeps that zero
						// until a later unblocked or Stop-tagged frame restores the signed base
						// value.
						m_MiddleOffset = new Vector3(0, m_MiddleOffset.y, m_MiddleOffset.z);
						m_CurrentMiddleOffset = m_MiddleOffset;
                        destX = hit.collider.gameObject.transform.position.x - hit.collider.gameObject.transform.localScale.x / 2;
					}
					
					else if (hit.transform.gameObject.tag == "CameraBlockXStopRight")
					{
						m_MiddleOffset = new Vector3(0, m_MiddleOffset.y, m_MiddleOffset.z);
						m_CurrentMiddleOffset = m_MiddleOffset;
                        destX = hit.collider.gameObject.transform.position.x + hit.collider.gameObject.transform.localScale.x / 2;
					}

                    else if (hit.transform.gameObject.tag == "CameraBlockStopLeftBottom")
                    {
                        m_MiddleOffset = new Vector3(0, m_MiddleOffset.y, m_MiddleOffset.z);
                        m_CurrentMiddleOffset = m_MiddleOffset;
                        destX = hit.collider.gameObject.transform.position.x - hit.collider.gameObject.transform.localScale.x / 2;
                        destY = hit.collider.gameObject.transform.position.y - hit.collider.gameObject.transform.localScale.y / 2;
                    }

                    else if (hit.transform.gameObject.tag == "CameraBlockStopRightBottom")
                    {
                        m_MiddleOffset = new Vector3(0, m_MiddleOffset.y, m_MiddleOffset.z);
                        m_CurrentMiddleOffset = m_MiddleOffset;
                        destX = hit.collider.gameObject.transform.position.x + hit.collider.gameObject.transform.localScale.x / 2;
                        destY = hit.collider.gameObject.transform.position.y - hit.collider.gameObject.transform.localScale.y / 2;
                    }

                    else if (hit.transform.gameObject.tag == "CameraBlockStopRightTop")
                    {
                        m_MiddleOffset = new Vector3(0, m_MiddleOffset.y, m_MiddleOffset.z);
                        m_CurrentMiddleOffset = m_MiddleOffset;
                        destX = hit.collider.gameObject.transform.position.x + hit.collider.gameObject.transform.localScale.x / 2;
                        destY = hit.collider.gameObject.transform.position.y + hit.collider.gameObject.transform.localScale.y / 2;
                    }

                    else if (hit.transform.gameObject.tag == "CameraBlockStopLeftTop")
                    {
                        m_MiddleOffset = new Vector3(0, m_MiddleOffset.y, m_MiddleOffset.z);
                        m_CurrentMiddleOffset = m_MiddleOffset;
                        destX = hit.collider.gameObject.transform.position.x - hit.collider.gameObject.transform.localScale.x / 2;
                        destY = hit.collider.gameObject.transform.position.y + hit.collider.gameObject.transform.localScale.y / 2;
                    }

                    else
					{
						// An untagged blocker freezes both x and y at the camera's current
						// position.
						m_MiddleOffset = new Vector3(0, m_MiddleOffset.y, m_MiddleOffset.z);
						m_CurrentMiddleOffset = m_MiddleOffset;
						destX = gameObject.transform.position.x;
						destY = gameObject.transform.position.y;
					}
			    }

				// Depth always comes from the unclamped point, so blockers only limit x and y.
				return new Vector3(destX, destY, dest.z);
			}
			
			// Example: OldOffsetX 2.5 with the character facing backward sets m_MiddleOffset.x to
			// -2.5.
			m_MiddleOffset = new Vector3(fOld_Offset_X, m_MiddleOffset.y, m_MiddleOffset.z);
			m_CurrentMiddleOffset = m_MiddleOffset;
			
            Debug.DrawLine(dest, dest + new Vector3(0, 0, 2.5f), Color.red);
			
            // Recomputed rather than reusing the desired point, so a facing change while the
            // target stands still takes effect here.
            return m_TargetTransform.position + m_CurrentMiddleOffset + CurrentCameraOffset + new Vector3(0, Offset_Y, Offset_Z * -1);
        }

        return Vector3.zero;
    }
    #endregion

    #region 相机上下滑动
    /// <summary>
    /// Enables the Animator and plays the named state from its start on layer 0; if playing throws,
    /// the error is logged and the camera stays under script control.
    /// </summary>
    public void Play(string name)
    {
        if (GetComponent<Animator>() == null)
            return;

        GetComponent<Animator>().enabled = true;
        try
        {
            GetComponent<Animator>().Play(name, 0, 0);
        
        }
        catch (System.Exception ex)
        {
            Debug.Log("尝试播放" + gameObject.name + "的动画" + name + "出错！" + ex.StackTrace);
            return;
        }

        // Taking Animator control suspends follow, shake, focus and offset updates until
        // CancelAnimatorPlay.
        IsAnimatorControl = true;
        CurrentAnimatorStateName = name;
        PlayLazyCheckTime = 0.3f;
    }

    private bool CheckAnimatorPlay()
    {
        if (IsAnimatorControl == true)
        {
            PlayLazyCheckTime -= Time.deltaTime; 
            return true;
        }

        return false;   
    }

    public void CancelAnimatorPlay()
    {
        PlayLazyCheckTime = 0;
        IsAnimatorControl = false;
        CurrentAnimatorStateName = null;
        // Needs an Animator component on this object, since the result of GetComponent is not
        // checked.
        GetComponent<Animator>().enabled = false;
        // Only rotation is reset; position stays where the animation left it until the follow lerp
        // pulls it back.
        transform.localEulerAngles = Vector3.zero;
    }

    public void CancelAnimatorAngles()
    {
        transform.localEulerAngles = Vector3.zero;
    }

    #endregion

    #region 相机偏移位置
    /// <summary>
    /// The x of the argument is ignored and the base offset x is fixed at 0.25, so facing mirrors
    /// to plus or minus 0.25; y and z are taken as given.
    /// </summary>
    public void SetMiddleOffset(Vector3 middleOffset)
    {
        //最开始offset的x值，中间经过了很多步骤后面需要用到
        m_MiddleOffset = new Vector3(0.25f, middleOffset.y, middleOffset.z);
        OldOffsetX = m_MiddleOffset.x;
    }

    /// <summary>
    /// Shifts the camera at once; the follow lerp then eases it back toward the computed point.
    /// </summary>
    public void SetMiddleOffsetNow(Vector3 middleOffset)
    {
        gameObject.transform.position = gameObject.transform.position + middleOffset;
    }
    #endregion

    #region 角色跳跃高度出边界不影响相机高度
    /// <summary>
    /// 设置相机所跟踪目标的垂直位置高度不产生影响的持续时间
    /// </summary>
    /// <param name="lastTime"></param>
    public void SetIgnorePlayerYSpeedLastTime(float lastTime)
    {
        // Update counts this down each frame and holds it at zero.
        IgnorePlayerYSpeedLastTime = lastTime;
    }
    #endregion  

    #region 相机偏离调整
    /// <summary>
    /// Steps are per frame, not per second, so nudge speed depends on the frame rate; it stays
    /// frozen while Update returns early.
    /// </summary>
    private void CameraOffsetUpdate()
    {
        // Left, right and down move 0.1 per frame; up moves only 0.02.
        float deltaX = 0.1f;
        float deltaX2 = 0;
        float deltaY = 0;

        if (InputManager.HaveInput(InputCode.CameraLeft, KeyPressType.Press, true))
        {
            deltaX2 = -deltaX;
        }
        else if (InputManager.HaveInput(InputCode.CameraRight, KeyPressType.Press, true))
        {
            deltaX2 = deltaX;
        }
        else
        {
            //逐渐回到原位置
            if (CurrentCameraOffset.x > deltaX)
            {
                deltaX2 = -deltaX;
            }
            else if (CurrentCameraOffset.x < -deltaX)
            {
                deltaX2 = deltaX;
            }
            else if (CurrentCameraOffset.x != 0)
            {
                deltaX2 = -CurrentCameraOffset.x;
            }
        }

        if (InputManager.HaveInput(InputCode.CameraDown, KeyPressType.Press, true))
        {
            deltaY = -deltaX;
        }
        else if (InputManager.HaveInput(InputCode.CameraUp, KeyPressType.Press, true))
        {
            // With no input held, each axis returns toward zero by 0.1 per frame, and a remainder
            // under 0.1 is removed in one step.
            deltaY = deltaX * 0.2f;
        }
        else
        {
            //逐渐回到原位置
            if (CurrentCameraOffset.y > deltaX)
            {
                deltaY = -deltaX;
            }
            else if (CurrentCameraOffset.y < -deltaX)
            {
                deltaY = deltaX;
            }
            else if (CurrentCameraOffset.y != 0)
            {
                deltaY = -CurrentCameraOffset.y;
            }
        }

        // A step that would push an axis past magnitude 2 is dropped whole; at x 1.95, holding
        // right leaves x at 1.95 rather than reaching 2.05.
        if (Mathf.Abs(CurrentCameraOffset.x + deltaX2) > 2)
        {
            deltaX2 = 0;
        }

        if (Mathf.Abs(CurrentCameraOffset.y + deltaY) > 2)
        {
            deltaY = 0;
        }

        CurrentCameraOffset += new Vector3(deltaX2, deltaY, 0);
    }
    #endregion

    #region 其他
    /// <summary>
    /// Snaps to the follow point whatever the current state, and without the Rigidbody check that
    /// CameraFollow makes.
    /// </summary>
    public void CameraFollowStart()
    {
        Vector3 targetPosition = CalculateTargetPosition();
        if (targetPosition == Vector3.zero)
            return;

        m_CurrentTargetPosition = m_TargetTransform.position;

        //差值太小就不往目标追赶啦
        if (gameObject.transform.position == targetPosition)
            return;

        gameObject.transform.position = targetPosition;
    }
    #endregion    
}
