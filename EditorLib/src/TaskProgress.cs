/*
 * Tracks a progress value and a text, and raises an event on every text or value assignment, even
 * when nothing changed.
 */
#region Using directives


#endregion

namespace Editor
{
  public class TaskProgress
  {
    private string m_progressText = null;
    private int m_minimum = 0;
    private int m_maximum = 0;
    private int m_value = 0;

    public string ProgressText
    {
      get { return m_progressText; }
      set
      {
        m_progressText = value;
        if (ProgressTextChanged != null)
          ProgressTextChanged(this, m_progressText);
      }
    }

    public int Minimum
    {
      get { return m_minimum; }
      set { m_minimum = value; }
    }

    public int Maximum
    {
      get { return m_maximum; }
      set { m_maximum = value; }
    }

    public int Value
    {
      get { return m_value; }
      set
      {
        // Clamps to Minimum and then to Maximum, so Maximum wins if the bounds cross; with bounds
        // 0..10, setting 15 stores and reports 10. Changing the bounds later does not re-clamp
        // Value.
        m_value = value;
        if (m_value < m_minimum) m_value = m_minimum;
        if (m_value > m_maximum) m_value = m_maximum;
        if (ValueChanged != null)
          ValueChanged(this, m_value);
      }
    }

    public delegate void TextChangeHandler(TaskProgress progress, string arg);
    public event TextChangeHandler ProgressTextChanged;

    public delegate void ValueChangeHandler(TaskProgress progress, int arg);
    public event ValueChangeHandler ValueChanged;

    public void PerformStep()
    {
      Value += 1;
    }

    public void Reset()
    {
      // Zero is clamped too, so with Minimum set to 5, Reset leaves the value at 5.
      Value = 0;
    }
  }
}
