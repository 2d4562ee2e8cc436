/*
 * Forwards a component's lifecycle events and reflective method calls to a script API object
 * supplied by the static impl factory. impl and regular must be assigned before any wrapper
 * initialises, since OnInitialize calls impl and LSharpAPI calls regular.
 */
using System;
using UnityEngine;
using Util.ILSharp;
using Util;


public abstract class ILSharpWrapper : BehaviorWrapper, IInvokable
{
    public static Func<ILSharpAPI> impl;
    public static Func<string, LSharpItemPanel> load;
    public static Func<string, string> regular;
    protected ILSharpAPI m_api;
    
    protected ILSharpWrapper()
    {
    }

    /// <summary>
    /// Reads through m_api, so it is usable only after OnInitialize.
    /// </summary>
    public object hotfixScript
    {
      get { return m_api.hotfixScript;  }
    }

    public virtual void OnInitialize(string name)
    {
        base.OnInitialize();
        // The API object is created once and reused if OnInitialize runs again.
        if (m_api == null)
        {
            m_api = impl();
        }
        m_api.OnInitialize(name, this);
    }

    public override void OnUnInitialize()
    {
        m_api.OnUnInitialize();
        base.OnUnInitialize();
    }

    /// <summary>
    /// Show runs base then script, while hide and uninitialise run script then base, so the
    /// script's hooks sit inside the base ones.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        m_api.OnShow();
    }

    public override void OnHide()
    {
        m_api.OnHide();
        base.OnHide();
    }

    /// <summary>
    /// Exceptions from the script call are logged and become a null result; GetMethod and Invoke
    /// let them through.
    /// </summary>
    public object CarefullyInvoke(string methodName, params object[] objs)
    {
        try
        {
            return m_api.CarefullyInvoke(methodName, objs);
        }
        catch (Exception e)
        {
            Util.Logger.Instance.Error(e.Message, e);
            return null;
        }
    }

    public object GetMethod(string methodName, params Type[] types)
    {
        return m_api.GetMethod(methodName, types);
    }

    public object Invoke(object method, params object[] objs)
    {
        if (method == null)
        {
            return null;
        }
        return m_api.Invoke(method , objs);
    }
}

public class LSharpAPI : ILSharpWrapper
{
    /// <summary>
    /// The script type name is the fixed namespace prefix plus this object's name as transformed by
    /// regular.
    /// </summary>
    public override void OnInitialize()
    {
        OnInitialize("garderel.LSharpScript." + ILSharpWrapper.regular(this.name));
    }
}
