/*
 * Collects usage times for purchase analytics. On awake it stores the first launch as "FirstDay"
 * if absent, restores the saved seconds counter and subscribes to purchase completion. A coroutine
 * adds one second to TimeToFirstPurchase and to the counter for the current mode. When a purchase
 * completes, IAPAnal buckets the total seconds, the time since first launch and the mode times,
 * then sends a Unity Analytics custom event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Assets.Scripts.Lornetra;

public class Caltavel_InAppTimer : GlobalSingletonBehaviour<Caltavel_InAppTimer> {

	/// <summary>
	/// seconds mirrors the stored counter; the date fields are also reused as parse scratch in
	/// IAPAnal.
	/// </summary>
	private int seconds, day, minute, hour, month, year;
	private float ticker;
	private string firstDay;
    private string dayS;
	
	DateTime date;
	
	public string GroupName;
	public string GroupLongName;
	int seporatorIndexM, seporatorIndexD, seporatorIndexH, seporatorIndexMin;
	
	protected override void DoAwake()
	{
		dayS = PlayerPrefs.GetString("FirstDay");
		if (dayS.Length == 0)
        {
            minute = DateTime.Now.Minute;
            hour = DateTime.Now.Hour;
            day = DateTime.Now.Day;
            month = DateTime.Now.Month;
            year = DateTime.Now.Year;
            // Written as year_month_day_hour_minute_ with no zero padding; the trailing underscore
            // lets the parser find where the minute ends.
            firstDay = year + "_" + month + "_" + day + "_"+hour+"_"+minute+"_";
            PlayerPrefs.SetString("FirstDay", firstDay);
        }
		seconds = PlayerPrefs.GetInt( "TimeToFirstPurchase",0 );
		Messenger.AddListener<string, GameObject> ("mg_iapUnlockProductComplete", IAPAnal);
		StartCoroutine("Seconds");
	}

	protected override void DoDestroy ()
	{
		if (Messenger.eventTable.ContainsKey ("mg_iapUnlockProductComplete"))
			Messenger.RemoveListener<string, GameObject> ("mg_iapUnlockProductComplete", IAPAnal);
	}

	IEnumerator Seconds(){
		string mode = "";
        while (true){
            yield return new WaitForSeconds(1);
            // The pre-increment saves the new total each second. An unset OneCharMode counts as
            // syllables mode.
            PlayerPrefs.SetInt( "TimeToFirstPurchase", ++seconds);
            mode = PlayerPrefs.GetInt("OneCharMode", 0) != 1 ? "SyllablesModeTime" : "LettersModeTime";
            PlayerPrefs.SetInt(mode, PlayerPrefs.GetInt(mode, 0) + 1);
        }
	}
    
    string ModeTime(int seconds)
    {
        // Lower bounds are inclusive: 300 seconds falls in "5-10 min".
        if (seconds < 120) return "0-2 min";
        if (seconds < 300) return "2-5 min";
        if (seconds < 600) return "5-10 min";
        if (seconds < 1800) return "10-30 min";
        if (seconds < 3600) return "30-60 min";
        return "60+ min";
    }
    
	void IAPAnal(string s, GameObject g){
        seconds = PlayerPrefs.GetInt("TimeToFirstPurchase", 0);
		
		// For example, 4000 seconds is at least 3600 and below 7200, so it lands in "1-2 hour".
		if(seconds < 600){
			GroupName = "0-10 minutes";
		} else if(seconds < 1800){
			GroupName = "10-30 minutes";
		} else if(seconds < 3600){
			GroupName = "30-60 minutes";
		} else if(seconds < 7200){
			GroupName = "1-2 hour";
		}else if(seconds < 10800){
			GroupName = "2-3 hour";
		}else if(seconds < 18000){
			GroupName = "3-5 hour";
		}else if(seconds < 36000){
			GroupName = "5-10 hour";
		}else if(seconds < 72000){
			GroupName = "10-20 hour";
		}else{
			GroupName = "20+ hour";
		}

		firstDay = PlayerPrefs.GetString("FirstDay");
		
		// Assumes a four-digit year at the start; each later field runs from one underscore to the
		// next, beginning at index 5 for the month.
		year = Int32.Parse(firstDay.Substring(0,4));
		seporatorIndexM = firstDay.IndexOf("_", 5);
		month = Int32.Parse(firstDay.Substring(5,seporatorIndexM - 5));
		seporatorIndexD = firstDay.IndexOf("_", seporatorIndexM + 1);
		day = Int32.Parse(firstDay.Substring(seporatorIndexM + 1,seporatorIndexD - (seporatorIndexM +1)));
		seporatorIndexH = firstDay.IndexOf("_", seporatorIndexD + 1);
		hour = Int32.Parse(firstDay.Substring(seporatorIndexD + 1, seporatorIndexH - (seporatorIndexD + 1)));
		seporatorIndexMin = firstDay.IndexOf("_", seporatorIndexH + 1);
		minute = Int32.Parse(firstDay.Substring(seporatorIndexH + 1, seporatorIndexMin - (seporatorIndexH + 1)));
		
		date = new DateTime(year, month, day, hour,minute,0);
		
		// Hours is the TimeSpan's hour part, at most 23 while Days is below 1, so one branch
		// always matches. For example, 3 h 59 min gives Hours 3 and "0-3 hour".
		if((DateTime.Now - date).Days < 1){
			if((DateTime.Now - date).Hours <= 3){
				GroupLongName = "0-3 hour";
			}else if((DateTime.Now - date).Hours <= 5){
				GroupLongName = "3-5 hour";
			}else if((DateTime.Now - date).Hours <= 10){
				GroupLongName = "5-10 hour";
			}else if((DateTime.Now - date).Hours <= 23){
				GroupLongName = "10-23 hour";
			}
		} else if ((DateTime.Now - date).Days < 3){
				GroupLongName = "1-3 days";
		} else if ((DateTime.Now - date).Days < 7){
				GroupLongName = "3-7 days";
		} else if ((DateTime.Now - date).Days < 10){
				GroupLongName = "7-10 days";
		} else if ((DateTime.Now - date).Days < 15){
				GroupLongName = "10-15 days";
		} else if ((DateTime.Now - date).Days < 30){
				GroupLongName = "15-30 days";
		} else{
				GroupLongName = "30+ days";
		}
		
	    // The suffix depends only on whole days since first launch: zero days gives "FirstDay".
	    string eventName = "InApp_Buy_" + AppState.instance.currentLangStr + (((DateTime.Now - date).Days == 0) ? "FirstDay" : "MoreThatOneDay");
        Dictionary<string, object> parram = new Dictionary<string, object>();

        parram.Add("TimeInAppAll", GroupLongName);
        parram.Add("TimePlayedAll", GroupName);
        parram.Add("LetterModeTime", ModeTime(PlayerPrefs.GetInt("LettersModeTime", 0)));
        parram.Add("Sounds/SylModeTime", ModeTime(PlayerPrefs.GetInt("SyllablesModeTime", 0)));

		UnityEngine.Analytics.Analytics.CustomEvent (eventName, parram);
	}
}
