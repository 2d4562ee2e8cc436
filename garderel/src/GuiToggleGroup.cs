/*
 * Keeps the toggles of one exclusive set and, when one turns on, tells every other member to turn
 * off.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiToggleGroup : MonoBehaviour
{
    [SerializeField]
    public bool forceToggle;

    public interface IEvent
    {
        void OnToggle(GuiToggle sender);
    }
    List<IEvent> listers = new List<IEvent>();
    public void Add(GuiToggle listener)
    {
        if (listener) {
            listers.Add(listener);
        }
    }

    public void Rmv(GuiToggle listener)
    {
        if (listener) {
            listers.Remove(listener);
        }
    }

    public void Fire(GuiToggle listener)
    {
        if (!listener)
            return;

        // Walks backwards so that entries whose toggle was destroyed can be removed in place; the
        // sender itself is skipped.
        for (int itr = listers.Count - 1; itr >= 0; --itr) {
            GuiToggle toggle = listers[itr] as GuiToggle;
            if (!toggle) {
                listers.RemoveAt(itr);
            } else if (toggle != listener) {
                listers[itr].OnToggle(listener);
            }
        }
    }
}
