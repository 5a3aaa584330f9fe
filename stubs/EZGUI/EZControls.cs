// Stand-in for the EZ GUI UI library (headless build): the controls (UIButton, UIStateToggleBtn,
// UIListButton). A control is wired as a scene wires it (scriptWithMethodToInvoke + methodToInvoke,
// called on TAP, private methods too) and pressed by the host with Press, Drag or SendInput.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class EZControl : EZSprite, IUIObject
{
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    [SerializeField] bool m_ControlEnabled = true;
    [NonSerialized] List<EZInputDelegate> m_InputDelegates;
    [NonSerialized] EZValueChangedDelegate m_ChangeDelegate;

    public bool controlIsEnabled
    {
        get { return m_ControlEnabled; }
        set { m_ControlEnabled = value; }
    }

    public void AddInputDelegate(EZInputDelegate del)
    {
        if (m_InputDelegates == null) m_InputDelegates = new List<EZInputDelegate>();
        m_InputDelegates.Add(del);
    }

    public void RemoveInputDelegate(EZInputDelegate del)
    {
        if (m_InputDelegates != null) m_InputDelegates.Remove(del);
    }

    public void SetValueChangedDelegate(EZValueChangedDelegate del) { m_ChangeDelegate = del; }
    public void AddValueChangedDelegate(EZValueChangedDelegate del) { m_ChangeDelegate += del; }

    // Input reaches a control that is enabled, on an active object, shown, on a layer the GUI camera
    // hits, and not blocked by UIManager.
    public virtual bool AcceptsInput
    {
        get { return !UIManager.instance.blockInput && (UIManager.instance.rayMask & (1 << gameObject.layer)) != 0 && enabled && gameObject.active && controlIsEnabled && !IsHidden(); }
    }

    // Host side: a tap is PRESS, RELEASE, TAP; a drag is PRESS, DRAG x steps, RELEASE.
    public void Press() { Press(Vector3.zero); }

    public void Press(Vector3 devicePos)
    {
        SendInput(POINTER_INFO.INPUT_EVENT.PRESS, devicePos);
        SendInput(POINTER_INFO.INPUT_EVENT.RELEASE, devicePos);
        SendInput(POINTER_INFO.INPUT_EVENT.TAP, devicePos);
    }

    public void Drag(Vector3 from, Vector3 to) { Drag(from, to, 4); }

    public void Drag(Vector3 from, Vector3 to, int steps)
    {
        SendInput(POINTER_INFO.INPUT_EVENT.PRESS, from);
        for (int i = 1; i <= steps; i++)
            SendInput(POINTER_INFO.INPUT_EVENT.DRAG, from + (to - from) * ((float)i / steps));
        SendInput(POINTER_INFO.INPUT_EVENT.RELEASE, to);
    }

    // Sends one pointer event; false when the control takes no input.
    public bool SendInput(POINTER_INFO.INPUT_EVENT evt, Vector3 devicePos)
    {
        if (!AcceptsInput) return false;
        POINTER_INFO ptr = new POINTER_INFO();
        ptr.evt = evt;
        ptr.devicePos = devicePos;
        OnInput(ref ptr);
        return true;
    }

    protected virtual void OnInput(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) OnTap();
        if (m_InputDelegates != null)
            foreach (EZInputDelegate del in m_InputDelegates.ToArray()) del(ref ptr);
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            InvokeMethod();
            ValueChanged();
        }
    }

    protected virtual void OnTap() { }

    protected void ValueChanged()
    {
        if (m_ChangeDelegate != null) m_ChangeDelegate(this);
    }

    // Calls methodToInvoke on scriptWithMethodToInvoke (any access, found on its type or a base
    // type; no parameters, or one this control fits); a returned IEnumerator is started there.
    public void InvokeMethod()
    {
        MonoBehaviour target = scriptWithMethodToInvoke;
        if (target == null || string.IsNullOrEmpty(methodToInvoke)) return;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags))
            {
                if (m.Name != methodToInvoke) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length > 1 || (ps.Length == 1 && !ps[0].ParameterType.IsInstanceOfType(this))) continue;
                object result = null;
                try { result = m.Invoke(target, ps.Length == 0 ? null : new object[] { this }); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                IEnumerator routine = result as IEnumerator;
                if (routine != null) target.StartCoroutine(routine);
                return;
            }
        }
        Debug.LogWarning(name + ": no method " + methodToInvoke + " on " + target.GetType().Name);
    }
}

public class UIButton : EZControl
{
    public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

    public CONTROL_STATE controlState = CONTROL_STATE.NORMAL;

    public void SetState(int s) { controlState = (CONTROL_STATE)s; }

    public override bool AcceptsInput
    {
        get { return base.AcceptsInput && controlState != CONTROL_STATE.DISABLED; }
    }
}

// A tap moves it to its next state before its handler runs.
public class UIStateToggleBtn : EZControl
{
    public string[] states = { "On", "Off" };
    public int toggleState;

    public int StateNum { get { return toggleState; } }
    public string StateName { get { return states[toggleState]; } }

    public void SetToggleState(int s) { toggleState = Math.Max(0, Math.Min(s, states.Length - 1)); }

    public void SetToggleState(string stateName)
    {
        int i = Array.IndexOf(states, stateName);
        if (i >= 0) toggleState = i;
    }

    public void ToggleState() { SetToggleState((toggleState + 1) % states.Length); }

    protected override void OnTap() { ToggleState(); }
}

// A button of a scroll list's item; a tap calls its value-changed delegate.
public class UIListButton : UIButton
{
}
