/*
 * Persists across scene loads, starts Google Analytics tracking on Start, and forwards screen
 * names and game-over scores as hits.
 */
using UnityEngine;

public class AnalyticsScript : MonoBehaviour {

	void Awake() {
		DontDestroyOnLoad(this.gameObject);
    }
    
    void Start() {
        GoogleAnalytics.StartTracking();
    }

    void ScreenHit(string hitString) {
        GoogleAnalytics.Client.SendScreenHit(hitString);
    }

    void EventHit(int score) {
        GoogleAnalytics.Client.SendEventHit("GameOver", "Score", "New", score);
    }
    
}
