/*
 * A Unity component that shows one feed entry. Init stores the entry, writes its title into
 * TitleText, and hooks the title's Button so a click opens the stored link through
 * Application.OpenURL.
 */
using UnityEngine;
using Assets.Scripts;
using UnityEngine.UI;

namespace Assets.Scripts.Rss {
    public class RssFeed : MonoBehaviour {

        public Text TitleText;
        public GameObject Line;

        private string _title;
        private string _description;
        private string _link;
	
        void OpenBrowser() {
            Application.OpenURL(_link);
        }
	
        public void Init(string title, string description, string link) {
            _title = title;
            _description = description;
            _link = link;
            // TitleText must carry a Button component. Each call to Init adds one more click
            // listener.
            TitleText.GetComponent<Button>().onClick.AddListener(OpenBrowser);
            TitleText.text = _title;
        }
        void Start () {
        
        }
	
        void Update () {
	    
        }
    }
}
