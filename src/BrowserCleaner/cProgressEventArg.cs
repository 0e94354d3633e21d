/*
 * Carries progress data for a running operation: a count against a maximum, elapsed time, and
 * status, file and path text for display. Both elapsed values are computed afresh on every read
 * from StartTime, so StartTime has to be set when the work begins.
 */
using System;


namespace BrowserCleaner
{

  public class cProgressEventArg
  {
    // Fields
    private long m_Progress;
    private long m_MaxLimit;
    private long m_SecElapsed;
    private string m_TimpElapsed;
    private string m_CustomStatus;
    private string m_FileName;
    private string m_Path;
    /// <summary>
    /// If StartTime is left at its default, the elapsed properties count from DateTime.MinValue.
    /// </summary>
    private DateTime m_dtStartTime;

    public cProgressEventArg()
    {

      m_TimpElapsed = string.Empty;
      m_CustomStatus = string.Empty;
      m_FileName = string.Empty;
      m_Path = string.Empty;
    }

    // Properties
    public long Progress
    {
      get
      {
        return this.m_Progress;
      }
      set
      {
        this.m_Progress = value;
      }
    }

    public long SecElapsed
    {
      get
      {
        this.m_SecElapsed = (long)DateTime.Now.Subtract(this.m_dtStartTime).TotalSeconds;
        return this.m_SecElapsed;
      }
    }

    public string TimpElapsed
    {
      get
      {
        TimeSpan duration = DateTime.Now.Subtract(this.m_dtStartTime);
        // Only the Hours component is used, so a duration of 25 h 3 min 4 s shows as 01:03:04.
        this.m_TimpElapsed = duration.Hours.ToString(("00")) + ":" + duration.Minutes.ToString(("00")) + ":" + duration.Seconds.ToString(("00"));
        return this.m_TimpElapsed;
      }
    }

    public string CustomStatus
    {
      get
      {
        return this.m_CustomStatus;
      }
      set
      {
        this.m_CustomStatus = value;
      }
    }

    public DateTime StartTime
    {
      get
      {
        return this.m_dtStartTime;
      }
      set
      {
        this.m_dtStartTime = value;
      }
    }

    public int ProgressPercentage
    {
      get
      {
        if (this.m_MaxLimit != 0)
        {
          // Integer division truncates: 37 of 150 gives 3700 / 150 = 24. A MaxLimit of zero
          // returns 0 instead of dividing.
          return (int)((this.m_Progress * 100) / this.m_MaxLimit);
        }
        return 0;
      }
    }

    public long MaxLimit
    {
      get
      {
        return this.m_MaxLimit;
      }
      set
      {
        this.m_MaxLimit = value;
      }
    }

    public string FileName
    {
      get
      {
        return this.m_FileName;
      }
      set
      {
        this.m_FileName = value;
      }
    }

    public string Path
    {
      get
      {
        return this.m_Path;
      }
      set
      {
        this.m_Path = value;
      }
    }

  }
}
