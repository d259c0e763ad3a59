/*
 * Holds named calculation presets, each pairing the text shown in a combobox with a
 * CalculationSetting whose AnalysisType is the preset's index. GetDisplayStrings lists the texts
 * in list order, and GetCalculationSetting hands out a copy of one preset's setting by index. The
 * day helpers build times from the moment the object was created.
 */
using System;
using System.Collections.Generic;

namespace InsolationAnalysis
{
  public class CalculationPresets
  {
    //Embedded Class
    class CalculationPreset
    {
      string m_Text;
      CalculationSetting m_CalcSetting;
      /// <summary>
      /// Builds the setting from the four date and time values with defaults for everything else,
      /// then overwrites AnalysisType with nIndex.
      /// </summary>
      public CalculationPreset(int nIndex, string text, DateTime startDate,
        DateTime endDate, DateTime startTime, DateTime endTime)
      {
        this.m_Text = text;
        this.m_CalcSetting = new CalculationSetting(startDate, endDate, startTime, endTime);
        this.m_CalcSetting.AnalysisType = nIndex;
      }

      public string Text
      { //Value will be displayed in combobox.
        get
        {
          return this.m_Text;
        }
      }

      /// <summary>
      /// Builds a new copy on each read, so callers can change it without altering the preset.
      /// </summary>
      public CalculationSetting ClonedCalcSetting
      {
        get
        {
          return new CalculationSetting(this.m_CalcSetting);
        }
      }
    }

    #region Fields

    //Store the predefined CalculationSetting.
    List<CalculationPreset> m_Presettings = new List<CalculationPreset>();

    /// <summary>
    /// Captured once, when the object is created; the day start and day end helpers use its date.
    /// </summary>
    DateTime m_CurDateTime = DateTime.Now;

    #endregion
    #region Constructors

    public CalculationPresets()
    {
      int nCurrentYear = this.m_CurDateTime.Year;
    }

    #endregion

    #region Persist CalcPresetSetting

    public void ReadPresetsFromFile(string presetsFilePath)
    {
    }

    public void SavePresetsToFile(string presetsFilePath)
    {
    }

    #endregion
    #region Get & Set Methods

    /// <summary>
    /// Accepts only indices from 1 to Count - 1; index 0 and any index out of range give null.
    /// </summary>
    public CalculationSetting GetCalculationSetting(int nIndex)
    {
      if (nIndex <= 0 || nIndex >= m_Presettings.Count)
      {
        return null;
      }
      return m_Presettings[nIndex].ClonedCalcSetting;
    }


    /// <summary>
    /// Texts come out in the same order as the presets, so a combobox position matches the index
    /// passed to GetCalculationSetting.
    /// </summary>
    public List<string> GetDisplayStrings() { //Get the contents of dropdown combobox of CalculationPreset.
      List<string> displayList = new List<string>(m_Presettings.Count);

      foreach (CalculationPreset calcPreset in m_Presettings)
      {
        displayList.Add(calcPreset.Text);
      }

      return displayList;
    }
    #endregion
    #region Private Methods
    private DateTime GetDate(int nYear, int nMonth, int nDay)
    {
      // DateTime throws ArgumentOutOfRangeException for a month or day that does not exist.
      return new DateTime(nYear, nMonth, nDay);
    }

    private DateTime GetDayStartTime()
    {
      // Midnight at the start of the creation day.
      return new DateTime(m_CurDateTime.Year, m_CurDateTime.Month, m_CurDateTime.Day,
        0, 0, 0);
    }

    private DateTime GetDayEndTime()
    {
      // The last whole second of the creation day.
      return new DateTime(m_CurDateTime.Year, m_CurDateTime.Month, m_CurDateTime.Day,
        23, 59, 59);
    }
    #endregion
  }
}
