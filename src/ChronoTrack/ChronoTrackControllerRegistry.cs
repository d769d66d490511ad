/*
 * Keeps one process-wide map from controller MAC address to ChronoTrackController, so MAC
 * addresses can be turned into serial numbers. Initialize first loads a JSON cache from the
 * application data folder. It then replaces that map with the list fetched from the configured web
 * service and rewrites the cache. If the fetch fails, the cached map, or an empty one, stays in
 * use. Lookups read the Controllers property, which Initialize swaps for a new dictionary rather
 * than editing in place. Initialized becomes true only after both steps have run.
 */
using TimeRecorder.Classes;
using TimeRecorder.MyLaps;
using log4net;
using System;
using System.Text.Json;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Net.Http;
using System.Collections.Concurrent;

namespace TimeRecorder.ChronoTrack
{
    public class ChronoTrackControllerRegistry
    {
        const string CONTROLLER_FILE_NAME = "controllersConcurrent";

        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Created on first access to Instance; the lock there makes concurrent first calls share
        /// one registry.
        /// </summary>
        private static volatile ChronoTrackControllerRegistry instance;
        private static object syncRoot = new Object();
        /// <summary>
        /// Entries from the web service are stored under uppercase MAC keys, and lookups use the
        /// key exactly as given.
        /// </summary>
        private ConcurrentDictionary<string, ChronoTrackController> Controllers { get; set; }
        public bool Initialized { get; private set; }

        public static ChronoTrackControllerRegistry Instance
        {
            get
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new ChronoTrackControllerRegistry();
                    }
                    return instance;
                }
            }
        }

        private ChronoTrackControllerRegistry()
        {
            Initialized = false;
            Controllers = new ConcurrentDictionary<string, ChronoTrackController>();
        }

        public ChronoTrackController GetChronoTrackControllerByMac(string mac)
        {
            if (Controllers.TryGetValue(mac, out ChronoTrackController ctrl))
            {
                return ctrl;
            }
            else
                return null;
        }

        public string GetSerialFromMac(string mac)
        {
            // An unknown MAC falls back to the MAC string itself, so the caller always gets text
            // back rather than null.
            return this.GetChronoTrackControllerByMac(mac)?.Serial ?? mac;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and must watch Initialized to know when
        /// the map is ready.
        /// </summary>
        public async void Initialize()
        {
            string dataDir = Properties.Settings.Default.ApplicationDataFolder;
            if (!Directory.Exists(dataDir))
            {
                Directory.CreateDirectory(dataDir);
            }
            var db = Path.Combine(dataDir, CONTROLLER_FILE_NAME);

            try
            {
                using (FileStream fs = File.Open(db, FileMode.OpenOrCreate))
                {
                    // A freshly created empty file is skipped, which leaves the empty map from the
                    // constructor in place.
                    if (fs.Length > 0)
                    {
                        Controllers = JsonSerializer.Deserialize<ConcurrentDictionary<string, ChronoTrackController>>(fs);
                        logger.Info($"Read {Controllers.Count} ChronoTrack controllers from file.");
                    }
                }
            }
            catch (FileNotFoundException)
            {
                logger.Error($"File containing ChronoTrack controllers was not found.");
            }
            catch (System.Exception x)
            {
                logger.Error($"Error caught when reading ChronoTrack controllers from file.", x);
                // An unreadable cache is deleted, so the next run starts from an empty file
                // instead of failing on it again.
                File.Delete(db);
            }

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    var response = await client.GetAsync(Properties.Settings.Default.ChronoTrackControllersUrl);
                    if (response == null)
                    {
                        throw new Exception("Could not get ChronotrackControllers");
                    }
                    var contentStream = await response.Content.ReadAsStreamAsync();
                    List<ChronoTrackController> controllersArray = await System.Text.Json.JsonSerializer.DeserializeAsync<List<ChronoTrackController>>(contentStream, new System.Text.Json.JsonSerializerOptions { Converters = { new Classes.JsonDateTimeParser() } });
                    logger.Info($"Fetched {controllersArray.Count} ChronoTrack controllers from web service.");

                    // Entries without a MAC or a serial are dropped before keying, because the MAC
                    // is the key and the serial is what lookups return.
                    int removed = controllersArray.RemoveAll((ctrl) => string.IsNullOrEmpty(ctrl.MacAddress) || string.IsNullOrEmpty(ctrl.Serial));
                    logger.Info($"Ignored {removed} ChronoTrack controllers missing MAC address and/or serial number");

                    // The map is built in a new dictionary and assigned once, so readers see
                    // either the cached map or the full fetched one. A later duplicate MAC
                    // overwrites an earlier one.
                    Controllers = new();
                    foreach (var controller in controllersArray)
                    {
                        controller.MacAddress = controller.MacAddress.ToUpper();
                        Controllers[controller.MacAddress] = controller;
                    }

                    // FileMode.Create truncates the old cache, so the file holds exactly the
                    // fetched map.
                    using (FileStream fs = File.Open(db, FileMode.Create))
                    {
                        JsonSerializer.Serialize<ConcurrentDictionary<string, ChronoTrackController>>(fs, Controllers);
                    }
                }
            }
            catch (Exception x)
            {
                logger.Error(x);
            }
            if (Controllers == null)
            {
                //  This should not happen
                throw new Exception("Controller list is null. Can not continue.");
            }
            Initialized = true;
            logger.Debug("MiniTrack registry initialized.");
        }
    }
}
