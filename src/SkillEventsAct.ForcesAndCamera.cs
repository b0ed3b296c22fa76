/*
 * Static skill-event helpers that push rigidbodies, freeze a character's position axes, drive the
 * gate camera and a color-correction effect, and parse an event parameter string into a
 * SkillEventAnalysisInfo. The two force helpers first zero the body's velocity and then add force,
 * mirroring the x component of the direction from relative position or facing. LockPos rewrites
 * the rigidbody constraints and records a frame count in the character's state parameters.
 * EventParamsAnalysis splits the string on ':', then '@', then '!', and returns null for shapes it
 * rejects.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Logic;
using UnityEngine;

public partial class SkillEventsAct {
    /// <summary>
    /// Pushes Receiver with the direction taken relative to where it stands on x against Launcher.
    /// Example: ForceDir (1,0,0), Force 10, "Forword", Receiver x=3, Launcher x=5; the difference
    /// is -2, so x is mirrored and the force is (-10,0,0).
    /// </summary>
    public static void AddForceToTargets(GameObject Launcher, GameObject Receiver, Vector3 ForceDir, float Force, string RelativeStr) {
        if (Receiver.layer != 8) {
            return;
        }

        if (Launcher == null || Receiver == null) {
            Debug.Log("AddForceToTargets has some invalid params");
            return;
        }

        Rigidbody ReceiverRigidbody = Receiver.GetComponent<Rigidbody>();
        if (ReceiverRigidbody == null) {
            Debug.Log("Can not find Rigidbody in GameObject: " + Receiver);
            return;
        }

        // Velocity is cleared for every matching receiver, so the new force starts from rest
        // instead of adding to current motion; an unrecognised RelativeStr still clears it but
        // adds no force.
        ReceiverRigidbody.velocity = Vector3.zero;

        // RelativeStr is compared exactly and case-sensitively, so only "World", "Forword" and
        // "Backword" apply a force.
        if (RelativeStr == "World") {
            ReceiverRigidbody.AddForce(ForceDir * Force);
            return;
        }

        if (RelativeStr == "Forword") {
            //  force可为负，为负时作用方向改变
            if (Receiver.transform.position.x - Launcher.transform.position.x >= 0) {
                ReceiverRigidbody.velocity = Vector3.zero;
                ReceiverRigidbody.AddForce(ForceDir * Force);
            }
            else {
                // Only x is negated, so vertical and depth parts of the push are the same on both
                // sides.
                ForceDir = new Vector3(-1.0f * ForceDir.x, ForceDir.y, ForceDir.z);
                ReceiverRigidbody.velocity = Vector3.zero;
                ReceiverRigidbody.AddForce(ForceDir * Force);
            }
            return;
        }

        if (RelativeStr == "Backword") {
            // The test is the inverse of the "Forword" case: with equal x positions, "Forword"
            // keeps ForceDir as given while "Backword" mirrors it.
            if (Receiver.transform.position.x - Launcher.transform.position.x < 0) {
                ReceiverRigidbody.velocity = Vector3.zero;
                ReceiverRigidbody.AddForce(ForceDir * Force);
            }
            else {
                ForceDir = new Vector3(-1.0f * ForceDir.x, ForceDir.y, ForceDir.z);
                ReceiverRigidbody.velocity = Vector3.zero;
                ReceiverRigidbody.AddForce(ForceDir * Force);
            }
        }

        return;
    }

    /// <summary>
    /// Pushes the launcher itself, using its facing instead of a second object's position; Receiver
    /// is used only in the log message.
    /// </summary>
    public static void AddForceToSelf(GameObject Launcher, GameObject Receiver, Vector3 ForceDir, float Force, string RelativeStr) {
        // Launchers on layer 12 are refused with a log before any rigidbody lookup.
        if (Launcher.gameObject.layer == 12) {
            Debug.Log("can not addforce to self when launcher is a bosspart!");
            return;
        }

        Rigidbody CharRigidbody = Launcher.GetComponent<Rigidbody>();
        if (CharRigidbody == null) {
            Debug.Log("Can not find Rigidbody in GameObject: " + Receiver);
            return;
        }

        // Starting from ForceDir means an unrecognised RelativeStr, or a forward.z of exactly 0,
        // pushes along the world-space direction unchanged.
        Vector3 TmpForceDir = ForceDir;
        if (RelativeStr == "Forword") {
            if (Launcher.transform.forward.z > 0) {
                TmpForceDir = ForceDir;
            }
            else if (Launcher.transform.forward.z < 0) {
                TmpForceDir = new Vector3(-1.0f * ForceDir.x, ForceDir.y, ForceDir.z);
            }
        }
        else if (RelativeStr == "Backword") {
            if (Launcher.transform.forward.z < 0) {
                TmpForceDir = ForceDir;
            }
            else if (Launcher.transform.forward.z > 0) {
                TmpForceDir = new Vector3(-1.0f * ForceDir.x, ForceDir.y, ForceDir.z);
            }
        }
        else if(RelativeStr== "World")
        {
            TmpForceDir = ForceDir;
        }

        CharRigidbody.velocity = Vector3.zero;
        // This runs after the RelativeStr branch and rebuilds the direction from the original
        // ForceDir. For "Forword" only, when the character is not facing forward, it overrides
        // the mirroring from above.
        if (RelativeStr == "Forword" && !Launcher.GetComponent<CharCtr>().GetCharStateParams().IsCharForword){
            TmpForceDir = new Vector3(-1.0f * ForceDir.x, ForceDir.y, ForceDir.z);
        }
            
        CharRigidbody.AddForce(TmpForceDir * Force);
        return;
    }

    /// <summary>
    /// Freezes the character's movement along the chosen axes and stores how long the lock lasts;
    /// both a Rigidbody and a CharCtr are required.
    /// </summary>
    public static void LockPos(GameObject ActChar, string LockDir, int LockLastFream) {
        Rigidbody CharRigidbody = ActChar.GetComponent<Rigidbody>();
        CharCtr CharCtrInst = ActChar.GetComponent<CharCtr>();
        if (CharRigidbody == null || CharCtrInst == null) {
            Debug.Log("LockPosError!");
            return;
        }

        // Plain assignment replaces all earlier constraints, so freezes from a previous call are
        // dropped; rotation and Z position are frozen in every case.
        CharRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        CharRigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;

        if (LockDir == "x") {
            CharRigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
        }
        else if (LockDir == "y") {
            CharRigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
        }
        else if (LockDir == "xy") {
            CharRigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
            CharRigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
        }
        else {
            // An unknown LockDir still keeps the rotation and Z freeze and still records the frame
            // count below.
            Debug.Log("Invalid LockPos Params in GameObject: " + ActChar.name);
        }

        // LockLastFream is stored in the state params as given, without converting or checking its
        // range.
        CharCtrInst.GetCharStateParams().m_LockPosLastFream = LockLastFream;
    }

    public static void CameraFocus(GameObject Launcher, Vector3 FocusRelativePos, float FocusLastTime) {
        // Only objects on layer 8 tagged "Player" move the camera; any other launcher is ignored
        // silently.
        if (Launcher.layer != 8 || Launcher.tag != "Player") {
            return;
        }

        GamePlayCameraCtr CameraCtr;
        // An exception thrown while finding the camera or its controller is turned into a log
        // message and an early return.
        try {
            CameraCtr = LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>();
        }
        catch {
            Debug.Log("Faid to find main camera!");
            return;
        }

        CameraCtr.SetCameraFocus(Launcher, FocusLastTime, FocusRelativePos, true, 0.8f, true);
    }

    /// <summary>
    /// Loads a camera animator controller by name and installs it on the gate camera, adding an
    /// Animator component if none exists.
    /// </summary>
    public static void CameraAnimator(string Animatorname) {
        GameObject camera = LWeather.GetGateCamera();
        if (camera == null) {
            Debug.Log("MainCamera can not be find?");
            return;
        }
        Animator CameraAnimtor;
        CameraAnimtor = camera.GetComponent<Animator>();
        if (CameraAnimtor == null) {
            CameraAnimtor = camera.AddComponent<Animator>();
        }
        else {
            CameraAnimtor = camera.GetComponent<Animator>();
        }
        RuntimeAnimatorController CameraAnimatorCtr;
        // The 'as' cast yields null when the asset is missing or is not a
        // RuntimeAnimatorController; the assignment below then sets the controller to null.
        CameraAnimatorCtr = RENNETIXResource.Load("Camera clip/" + Animatorname) as RuntimeAnimatorController;
        if (CameraAnimatorCtr == null) {
            Debug.Log("can not load CameraClip" + Animatorname);
        }
        CameraAnimtor.runtimeAnimatorController = CameraAnimatorCtr;
    }

    /// <summary>
    /// Forwards the duration and time-mode flag to the shared effect manager's color-correction
    /// effect.
    /// </summary>
    public static void PlayNegativeColor(float LastTime, bool isRealTime) {
        EffectMgr EffectMgrInst = SharedBattleCtr.GetSharedEffectMgr();
        if (EffectMgrInst == null) {
            Debug.Log("Can not find EffectMgr in SharedBattleCtr");
            return;
        }

        EffectMgrInst.PlayColorCorrectEff(LastTime, isRealTime);
    }

    /// <summary>
    /// Format is [area!life!limit!interval!sceneBreak[!optional...]@]event[!param...][:id].
    /// Example: "Area!2.5!3!0.5!1@Hit!10!20:7" gives EventID 7, area "Area" with lifetime 2.5,
    /// limit 3, interval 0.5, scene break 1, event "Hit" and params "10", "20".
    /// </summary>
    public static SkillEventAnalysisInfo EventParamsAnalysis(string EventParams) {
        SkillEventAnalysisInfo Info = new SkillEventAnalysisInfo();
        string[] EventNodeSplits = EventParams.Split(':');

        // Without a ':' the EventID keeps whatever the new object holds; three or more ':'-parts
        // make the whole string invalid.
        if (EventNodeSplits.Length == 2) {
            Info.EventID = Utility.ToInt(EventNodeSplits[1]);
        }
        else if (EventNodeSplits.Length != 2 && EventNodeSplits.Length != 1) {
            Debug.Log("Invalid Event Params: " + EventParams);
            return null;
        }

        string[] BaseOnAreaSplits = EventNodeSplits[0].Split('@');
        if (BaseOnAreaSplits.Length == 2) {
            Info.BaseOnArea = true;

            // The first five area fields are read without a length check, so the part before '@'
            // must hold at least five '!'-separated values.
            string[] AreaNodeSplits = BaseOnAreaSplits[0].Split('!');
            string[] EventNodeSplits2 = BaseOnAreaSplits[1].Split('!');

            Info.AreaParams = new AreaParamsInfo();
            Info.AreaParams.m_AreaName = AreaNodeSplits[0];
            Info.AreaParams.m_LifeTime = Utility.ToFloat(AreaNodeSplits[1]);
            Info.AreaParams.m_LimitEffCount = Utility.ToInt(AreaNodeSplits[2]);
            Info.AreaParams.m_EffInterval = Utility.ToFloat(AreaNodeSplits[3]);
            Info.AreaParams.m_SceneBreakParam = Utility.ToInt(AreaNodeSplits[4]);

            // Optional fields are positional: a missing or empty slot keeps the default, and empty
            // slots such as "!!" let later fields stay in their places.
            if (AreaNodeSplits.Length > 5 &&!string.IsNullOrEmpty(AreaNodeSplits[5])) {
                Info.AreaParams.m_IsDestroyParent = Utility.ToBool(AreaNodeSplits[5]);
            }

            if (AreaNodeSplits.Length > 6 && !string.IsNullOrEmpty(AreaNodeSplits[6])) {
                Info.AreaParams.m_TriggerCountLimit = Utility.ToInt(AreaNodeSplits[6]);
            }

            if (AreaNodeSplits.Length > 7 && !string.IsNullOrEmpty(AreaNodeSplits[7])) {
                Info.AreaParams.m_IsFriendlyEvent = Utility.ToBool(AreaNodeSplits[7]);
            }

            if (AreaNodeSplits.Length > 8 && !string.IsNullOrEmpty(AreaNodeSplits[8])) {
                Info.AreaParams.m_IsKnockDownEvent = Utility.ToBool(AreaNodeSplits[8]);
            }

            if (AreaNodeSplits.Length > 9 && !string.IsNullOrEmpty(AreaNodeSplits[9])) {
                Info.AreaParams.m_IsNeedRayJudge = Utility.ToBool(AreaNodeSplits[9]);
            }

            if (AreaNodeSplits.Length > 10 && !string.IsNullOrEmpty(AreaNodeSplits[10])) {
                Info.AreaParams.m_ParentNode = AreaNodeSplits[10];
            }

            if (AreaNodeSplits.Length > 11 && !string.IsNullOrEmpty(AreaNodeSplits[11])) {
                Info.AreaParams.m_IsContainsSelfByFriendly = Utility.ToBool(AreaNodeSplits[11]);
            }

            if (AreaNodeSplits.Length > 12 && !string.IsNullOrEmpty(AreaNodeSplits[12])) {
                Info.AreaParams.m_IsOneObjTriggerOnce = Utility.ToBool(AreaNodeSplits[12]);
            }

            if (AreaNodeSplits.Length > 13 && !string.IsNullOrEmpty(AreaNodeSplits[13])) {
                Info.AreaParams.m_UnscaledTime = Utility.ToBool(AreaNodeSplits[13]);
            }

            if (EventNodeSplits2.Length < 1) {
                Debug.Log("Invalid Event Params: " + EventParams);
                return null;
            }

            // The first '!' part is the event name and the rest are kept as raw strings, in order,
            // for the event to interpret.
            Info.EventName = EventNodeSplits2[0];
            for (int i = 1; i < EventNodeSplits2.Length; i++) {
                Info.EventParams.Add(EventNodeSplits2[i]);
            }
        }
        else if (BaseOnAreaSplits.Length == 1) {
            // Without '@' there is no area, and the whole node is the event name and its
            // parameters.
            Info.BaseOnArea = false;

            string[] EventNodeSplits2 = BaseOnAreaSplits[0].Split('!');

            if (EventNodeSplits2.Length < 1) {
                Debug.Log("Invalid Event Params: " + EventParams);
                return null;
            }

            Info.EventName = EventNodeSplits2[0];
            for (int i = 1; i < EventNodeSplits2.Length; i++) {
                Info.EventParams.Add(EventNodeSplits2[i]);
            }
        }
        else {
            // More than one '@' in the node is rejected.
            Debug.Log("Invalid Event Params: " + EventParams);
            return null;
        }

        return Info;
    }
}
