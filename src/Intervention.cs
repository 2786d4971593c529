/*
 * Holds one runtime step of an intervention sequence. It wraps the step's definition and a stack
 * of end callbacks that EndIntervention drains, calling each callback once.
 */
using System.Collections.Generic;

/// <summary>
/// Intervention runtime class.
/// </summary>
public class Intervention
{
    public delegate void OnInterventionEnd();

    private InterventionDef m_definition;

    private Stack<OnInterventionEnd> m_onEndStack = new Stack<OnInterventionEnd>();

    #region public methods
    public Intervention(InterventionDef definition)
    {
        m_definition = definition;
    }

    // End of Intervention
    public void EndIntervention()
    {
        // Each callback is popped before it is called, so each runs once and the stack ends up
        // empty. The callback registered last runs first.
        while (m_onEndStack.Count > 0)
        {
            OnInterventionEnd onEnd = m_onEndStack.Pop();
            onEnd();
        }
    }

    public void AddOnInterventionEnd(OnInterventionEnd onInterventionEnd)
    {
        m_onEndStack.Push(onInterventionEnd);
    }
    #endregion

    #region getters
    public string GetID()
    {
        return m_definition.GetID();
    }

    public InterventionDef GetDefinition()
    {
        return m_definition;
    }
    #endregion
}
