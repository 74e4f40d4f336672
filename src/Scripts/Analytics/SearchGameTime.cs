/*
 * Times a search in real seconds: Start stamps Time.realtimeSinceStartup, and Stop stores the
 * elapsed difference for SearchDuration.
 */
using UnityEngine;
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Analytics {
public class SearchGameTime : SimpleSingleton<SearchGameTime>
{
    float _startTime;
	float _searchDuration;
	
	public float SearchDuration { get { return _searchDuration; } }
	
    public void Start()
    {
		_startTime = Time.realtimeSinceStartup;
    }
	
	public void Stop()
	{
		// Calling Stop without a prior Start measures from startup, because _startTime is still 0.
		_searchDuration = Time.realtimeSinceStartup - _startTime;
	}
}
}
