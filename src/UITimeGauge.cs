/*
 * Counts down to a deadline on the real-time clock. It shows the time left as text, an optional
 * scaled bar or filled image, and an optional two-tab switch between running and finished. Init
 * turns an OLE Automation start date and a duration into an end moment on
 * Time.realtimeSinceStartup, and Update then redraws on each whole-second boundary of the
 * remaining time. With a build record attached, OnChangeTime re-runs Init from it, and the label
 * adds the record's stack count when it is above 1.
 */
using System;
using System.Text;
using UnityEngine;

public class UITimeGauge : MonoBehaviour 
{
    public bool isLetterMode = false;
    public float updateInterval = 0.5f;
    public TextMesh timeText;

    public bool isDurationLetterMode = false;
    public TextMesh durationText;

    public Transform timeGaugeTrans; 
    public bool is100scale = false;

    public UnityEngine.UI.Image timeGaugeImg; 
    public bool fillInverse = false; 
    
	public DCTab timerTab;
	
	private System.Action<float> _onTimeDisplay = null;
	
    private StringBuilder timesb = null;

	private float nextUpdateTime;

	private float _durationSec;
	private float _endInRealTime;
	private float _leftTime;
	private float _leftTimeGaugeLength;
	
	private bool _isEndPassed = false;
	private bool _isInited = false;
    
    private BuildRecordData _buildRecord = null;

    /// <summary>
    /// Disabling drops both the record and the callback. After re-enabling, Init or
    /// InitWithBuildRecord must run again, and OnChangeTime does nothing until then.
    /// </summary>
    void OnDisable()
    {
        _buildRecord = null;
        _onTimeDisplay = null;
    }

	public void ReleaseCallback()
	{
		_onTimeDisplay = null;
	}
	
	public void Init(double startTime, float durationSec, System.Action<float> onTimeDisplay = null)
	{
		_onTimeDisplay = onTimeDisplay;
		
        if (timesb == null)
        {
            timesb = new StringBuilder(string.Empty, 20);
        }

		_isInited = true;
		
		// The end moment is the time left, clamped at 0, plus the current real-time clock. A 600 s
		// duration started 150 s ago ends 450 s from now.
		_endInRealTime = Mathf.Max(0f, (float)(durationSec - (DateTime.Now - DateTime.FromOADate(startTime)).TotalSeconds)) + Time.realtimeSinceStartup;
		_durationSec = durationSec;

		if (durationText != null)
		{
			durationText.text = isDurationLetterMode ? DCUtility.GetTimeStringStr(_durationSec) : DCUtility.GetTimeString(_durationSec);
		}

		if (_endInRealTime <= Time.realtimeSinceStartup)
		{
			_isEndPassed = true;
		}
		else
		{
			_isEndPassed = false;
		}
		
		DisplayTimer();
		
		UpdateMode();
		
	}
	
	/// <summary>
	/// A null record is ignored. Otherwise the record is kept for OnChangeTime, and Init runs
	/// without a callback, which clears any earlier one.
	/// </summary>
	public void InitWithBuildRecord(BuildRecordData buildRecord)
	{
		if (buildRecord == null)
		{
			return;
		}
		
		_buildRecord = buildRecord;
		
		Init(buildRecord._buildStartTime, buildRecord._buildDurarion);
	}
	
	public void OnChangeTime()
	{
		if (_buildRecord == null)
		{
			return;
		}
		
		Init(_buildRecord._buildStartTime, _buildRecord._buildDurarion, _onTimeDisplay);
	}

	private void UpdateMode()
	{
        if (_isEndPassed)
        {
            if (timerTab != null)
            {
                timerTab.TabSelect(1);
            }
        }
        else
        {
            if (timerTab != null)
            {
                timerTab.TabSelect(0);
            }

            // Aligns the next redraw with the next whole second of time left: with 12.4 s left, it
            // comes 0.4 s from now, when 12 s remain.
            nextUpdateTime = (_endInRealTime - Time.realtimeSinceStartup) - (int)(_endInRealTime - Time.realtimeSinceStartup) + Time.realtimeSinceStartup;
            Update();
        }
	}
	
    private void DisplayTimer()
    {
		_leftTime = _endInRealTime - Time.realtimeSinceStartup;
        // Once time is up, it switches to the finished tab and still reports the zero or negative
        // time left to the callback, but leaves the text and gauges as they were.
        if (_leftTime <= 0)
        {
			_isEndPassed = true;
			
			UpdateMode();
			
			if (_onTimeDisplay != null)
			{
				_onTimeDisplay(_leftTime);
			}
			
            return;
        }

        if (isLetterMode)
        {
            // Rounds the remaining seconds for display, so 12.6 shows as 13.
            DCUtility.GetTimeStringStrSB(timesb, (int)Mathf.Round(_endInRealTime - Time.realtimeSinceStartup));
        }
        else
        {
            DCUtility.GetTimeStringSB(timesb, (int)Mathf.Round(_endInRealTime - Time.realtimeSinceStartup));
        }
        
        if (_buildRecord != null && _buildRecord.GetBuildStackCount() > 1)
        {
            timesb.AppendFormat(" <color=yellow>({0})</color>", _buildRecord.GetBuildStackCount());
        }
        
        timeText.text = timesb.ToString();

        if (timeGaugeTrans != null)
        {
            // This is the fraction of time left: 150 of 600 s gives 0.25. The bar shows 0.75
            // elapsed unless fillInverse is set, and is scaled by 100 when is100scale is set.
            _leftTimeGaugeLength = _leftTime / _durationSec;
            timeGaugeTrans.localScale = new Vector3((fillInverse ? _leftTimeGaugeLength : 1.0f - _leftTimeGaugeLength) * (is100scale ? 100 : 1), timeGaugeTrans.localScale.y, timeGaugeTrans.localScale.z);
        }

        if (timeGaugeImg != null)
        {
            _leftTimeGaugeLength = _leftTime / _durationSec;
            timeGaugeImg.fillAmount = fillInverse ? _leftTimeGaugeLength : 1.0f - _leftTimeGaugeLength;
        }
        
		if (_onTimeDisplay != null)
		{
			_onTimeDisplay(_leftTime);
		}
    }

    void Update()
    {
		if (_isInited)
		{
			if (Time.realtimeSinceStartup >= nextUpdateTime)
			{
				// Recomputed before drawing, so later redraws stay on whole-second boundaries of
				// the time left.
				nextUpdateTime = (_endInRealTime - Time.realtimeSinceStartup) - (int)(_endInRealTime - Time.realtimeSinceStartup) + Time.realtimeSinceStartup;
	
				if (!_isEndPassed)
				{
					DisplayTimer();
				}
				else
				{
					if (_endInRealTime > Time.realtimeSinceStartup) //if duration was renewed
					{
						_isEndPassed = false;
						
						UpdateMode();
					}
				}
			}
		}
    }

}
