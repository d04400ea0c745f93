/*
 * Provides the shared multiplayer entry point and a helper for phantom records. MultiplayerServer
 * is an abstract singleton whose first access builds a MultiplayerMockupServer; received player
 * states are handed to the assigned RemotePlayer through DispatchPlayerData. PhantomManager
 * fetches and posts phantom data as JSON over HTTP with asynchronous WebClient calls, and reports
 * fetched records through a callback.
 */
using System;
using System.Net;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SaveThePrincessProject.Multiplayer {
    public abstract class MultiplayerServer {
        /// <summary>
        /// Receives each remote player state passed to DispatchPlayerData.
        /// </summary>
        public interface RemotePlayerInterface {
            void UpdateTargets(RemotePlayerState pd);
        }
        // Base class
        
        public static int framesBetweenPackets = 4;
        private RemotePlayerInterface _remotePlayer;
        
        /// <summary>
        /// Each concrete server implements this to send one player state.
        /// </summary>
        public abstract void SendData(RemotePlayerState pd);
        
        public RemotePlayerInterface RemotePlayer {
            get { return _remotePlayer; }
            set { _remotePlayer = value; }
        }
        
        public MultiplayerServer() {}
        
        
        private static MultiplayerServer instance;
        public static MultiplayerServer Instance {
            get {
                if (instance == null) {
                    instance = new MultiplayerMockupServer();
                }
                return instance;
            }
        }
        
        public static float LAG { get; set; }
        
        /// <summary>
        /// RemotePlayer must be assigned first; otherwise this call throws a
        /// NullReferenceException.
        /// </summary>
        public void DispatchPlayerData(RemotePlayerState d) {
            RemotePlayer.UpdateTargets (d);
        }
    }
    
    internal class PhantomManager {
        private PhantomManager(){}
        
        private static PhantomManager instance;

        /// <summary>
        /// Address of the phantom service, without a trailing slash.
        /// </summary>
        public static string BaseAddress = "http://game-backend.example";

        public static PhantomManager Instance {
            get {
                if (instance == null) 
                    instance = new PhantomManager();
                return instance;
            }
        }
        
        public void GetRecord(string phantomID, Action<PhantomData> callback) {
            WebClient client = new WebClient();
            client.DownloadStringCompleted += (object sender, DownloadStringCompletedEventArgs e) => {
                // Only a completed, uncancelled, error-free download reaches the callback; when
                // the download fails, the callback is never called.
                string response = (e.Error == null && !e.Cancelled) ? e.Result : null;
                if (response != null) {
                    PhantomData data = JsonConvert.DeserializeObject<PhantomData>(response);
                    callback(data);
                }
            };
            
            // For the ID abc, the request path is /phantom/abc appended to BaseAddress.
            string url = string.Format("{0}/phantom/{1}", BaseAddress, phantomID);
            client.DownloadStringAsync(new Uri(url));
        }
        
        public void SendRecord(string phantomID, int amount, List<RemotePlayerState> states) {
            string url = BaseAddress + "/phantom/create";
            PhantomData pd = new PhantomData();
            pd.key = phantomID;
            pd.amount = amount;
            pd.waypoints = states;
            
            // The record is sent as JSON holding the key, the amount and the list of waypoint
            // states.
            string data = JsonConvert.SerializeObject(pd);
            
            WebClient wc = new WebClient();
            // The handler runs when the request finishes, whether or not the upload succeeded, and
            // only writes a console line.
            wc.UploadStringCompleted += (object sender, UploadStringCompletedEventArgs e) => {
                System.Console.WriteLine("Phantom Uploaded!");
            };
            wc.Headers[HttpRequestHeader.ContentType] = "application/json";
            wc.UploadStringAsync(new Uri(url), "POST", data);
            
        }
    }
    
}
