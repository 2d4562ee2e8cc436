/*
 * Base for script objects driven by a BehaviorWrapper: OnInitialize stores the wrapper as api, and
 * the other lifecycle hooks do nothing unless overridden.
 */
using Object = UnityEngine.Object;  using System; using System.Collections.Generic; using System.Linq; namespace garderel.LSharpScript { using DG.Tweening; using garderel.cfg; using garderel.pps; using garderel.tab; using LSharpScript; using UnityEngine;
  using UnityEngine.UI; using UnityEngine.Events; using Util;   using Opcode = System.Reflection.Emit.OpCodes;
  public abstract class ILSharpScript
  {
    public BehaviorWrapper api { get; private set; }
    /// <summary>
    /// api stays null until this base method runs.
    /// </summary>
    public virtual void OnInitialize( BehaviorWrapper api ) { this.api = api; }
    public virtual void OnUnInitialize( ){}
    public virtual void OnShow( ){}
    public virtual void OnHide( ){}
    protected static LSharpItemPanel load( string name ) { return ILSharpWrapper.load( name ); }
  }
} 
