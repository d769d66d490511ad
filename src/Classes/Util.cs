/*
 * Turns reads from the different timing sources into Transaction objects and assigns their TUIDs.
 * Each converter builds the device id from this recorder's DeviceID, mostly through
 * formatDeviceId, and takes a fresh TUID from GetNextTUID. GetNextTUID bumps TUIDCounter, stores
 * it through SequenceDAO and packs it with DeviceID into one 64-bit number. DeviceID must be set
 * before the first conversion, and so must TUIDCounter when resuming a sequence. The class also
 * holds the SHA-1 and hex helpers used to authenticate the upload connection.
 */
using TimeRecorder.ChronoTrack;
using TimeRecorder.MyLaps;
using System;
using System.Linq;
using System.Collections.Generic;
using Common.Timing.Emit;
using System.Security.Cryptography;
using System.Text;
using System.Globalization;

namespace TimeRecorder.Classes
{
    internal class Util
    {
        static Util instance;
        public static Util Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Util();
                }
                return instance;
            }
        }
        /// <summary>
        /// Write-only from outside: set it to the last used sequence number so GetNextTUID
        /// continues from there.
        /// </summary>
        public ulong TUIDCounter
        {
            private get;
            set;
        }

        public string DeviceID
        {
            get;
            set;
        }

        /// <summary>
        /// Remembers the first MAC reported for each IP. Later timed events from that IP reuse it,
        /// and status events, which carry no MAC, can be attributed through it.
        /// </summary>
        Dictionary<string, string> ChronoTrackIPToMac = new Dictionary<string, string>();

        public Transaction MinitrackTimedEventToTransaction(MiniTrackTimedEvent timedEvent)
        {
            // A status event yields a transaction only if a timed event from the same IP was seen
            // earlier. Otherwise null is returned and no TUID is used.
            if (timedEvent.Type == EventType.Status)
            {
                // The four low bits of Antennas, from bit 3 down to bit 0, map to antennas 1 to 4,
                // so 0b1010 displays as ❶○❸○.
                if (ChronoTrackIPToMac.TryGetValue(timedEvent.IpAddress, out string mac))
                {
                    //  Status package, send logging button status to server
                    return new Transaction
                    {

                        BibTag = null,
                        DeviceID = formatDeviceId(MacAddressToSerial(mac)),
                        TUID = this.GetNextTUID(),
                        Time = timedEvent.Time,
                        TransType = TransType.MK,
                        TextContent = "MessageType:RdrAntCnt#MessageBody:" + timedEvent.Antennas.ToString(),
                        UUID = Guid.NewGuid(),
                        AntennaID = 0,
                        TransactionSourceType = TransactionSourceType.MiniTrack,
                        EventType = EventType.Status,
                        DisplayStatus = "Antennas: " + ((timedEvent.Antennas & 0b1000) > 0 ? '❶' : '○') + ((timedEvent.Antennas & 0b0100) > 0 ? '❷' : '○') + ((timedEvent.Antennas & 0b0010) > 0 ? '❸' : '○') + ((timedEvent.Antennas & 0b0001) > 0 ? '❹' : '○')
                    };
                }

                return null;
            }

            // Once an IP is known, its stored MAC overwrites the one the event reported.
            if (ChronoTrackIPToMac.ContainsKey(timedEvent.IpAddress))
            {
                timedEvent.MacAddress = ChronoTrackIPToMac[timedEvent.IpAddress];
            }
            else
            {
                ChronoTrackIPToMac.Add(timedEvent.IpAddress, timedEvent.MacAddress);
            }

            var deviceId = formatDeviceId(MacAddressToSerial(timedEvent.MacAddress));
            return new Transaction
            {
                BibTag = timedEvent.Tag.ToString(),
                DeviceID = deviceId,
                TUID = this.GetNextTUID(),
                Time = timedEvent.Time,
                TransType = TransType.TIM,
                TextContent = "",
                UUID = Guid.NewGuid(),
                AntennaID = GatorNumberToAntennaId(timedEvent.GatorNumber),
                TransactionSourceType = TransactionSourceType.MiniTrack,
                EventType = timedEvent.Type
            };
        }

        public Transaction EmitMessageToTransaction(EmitMessage message)
        {
            if (message.MessageType == EmitMessage.EmitMessageType.Status)
            {
                return new Transaction
                {

                    BibTag = message.ChipId,
                    DeviceID = formatDeviceId(message.SerialNumber),
                    TUID = this.GetNextTUID(),
                    Time = message.Time,
                    TransType = TransType.MK,
                    TextContent = message.StatusString,
                    UUID = Guid.NewGuid(),
                    AntennaID = 0,
                    TransactionSourceType = TransactionSourceType.Emit,
                    EventType = EventType.Status,
                    DisplayStatus = message.ShortStatusString
                };
            }
            // A disconnect carries the error text, or "Disconnect" when there is none; uploading
            // it ends StreamManagerConnection's run loop.
            if (message.MessageType == EmitMessage.EmitMessageType.Disconnected)
            {
                return new Transaction
                {

                    BibTag = message.ChipId,
                    DeviceID = formatDeviceId(message.SerialNumber),
                    TUID = this.GetNextTUID(),
                    Time = message.Time,
                    TransType = TransType.MK,
                    TextContent = message.Error ?? "Disconnect",
                    UUID = Guid.NewGuid(),
                    AntennaID = 0,
                    TransactionSourceType = TransactionSourceType.Emit,
                    EventType = EventType.Disconnected,
                    DisplayStatus = message.Error
                };
            }
            // A Tag with code 5 gets "FRITEKST:C5". A shot on lane 2 with 1 miss becomes an SHO
            // transaction with "2:1". A GPIO on port 3 gets "ANTENNAID:3".
            if (new[] { EmitMessage.EmitMessageType.Tag, EmitMessage.EmitMessageType.Shooting, EmitMessage.EmitMessageType.GPIO }.Contains(message.MessageType))
            {
                TransType transType = TransType.TIM;
                string text = "";
                EventType eventType = EventType.Active;
                switch (message.MessageType)
                {
                    case EmitMessage.EmitMessageType.Tag:
                        transType = TransType.TIM;
                        text = $"FRITEKST:C{message.Code}";
                        break;

                    case EmitMessage.EmitMessageType.Shooting:
                        transType = TransType.SHO;
                        eventType = EventType.Shooting;
                        text = $"{message.Lane}:{message.Misses}";
                        break;

                    case EmitMessage.EmitMessageType.GPIO:
                        transType = TransType.TIM;
                        eventType = EventType.Gpio;
                        text = $"ANTENNAID:{message.Port}";
                        break;

                    default:
                        break;
                }
                // Checked before any Transaction is built, so a low GPIO edge uses no TUID.
                if(!message.High && eventType == EventType.Gpio)
                {
                    //  Only do something on high
                    return null;
                }
                return new Transaction
                {
                    BibTag = message.ChipId,
                    DeviceID = formatDeviceId(message.SerialNumber),
                    TUID = this.GetNextTUID(),
                    Time = message.Time,
                    TransType = transType,
                    TextContent = text,
                    UUID = Guid.NewGuid(),
                    AntennaID = 0,
                    TransactionSourceType = TransactionSourceType.Emit,
                    EventType = eventType
                };
            }

            // Any other message type produces no transaction.
            return null;
        }

        /// <summary>
        /// The device id is DeviceID, "_" and the loop id, not formatDeviceId, so it is neither
        /// hyphenated nor uppercased. The time is already UTC, which "UTC:1" marks.
        /// </summary>
        public Transaction MyLapsX2ToTransaction(MyLapsX2Pass timedEvent)
        {
            return new Transaction
            {
                BibTag = timedEvent.Tag.ToString(),
                DeviceID = DeviceID + "_" + timedEvent.LoopID.ToString(),
                TUID = this.GetNextTUID(),
                Time = timedEvent.TimeUTC,
                TransType = TransType.TIM,
                TextContent = "UTC:1",
                UUID = Guid.NewGuid(),
                AntennaID = 0,
                TransactionSourceType = TransactionSourceType.MyLaps,
                EventType = EventType.Active
            };
        }

        /// <summary>
        /// The uppercased DeviceID on its own is used as the device id, with no source suffix.
        /// </summary>
        public Transaction ManualTimeRowToTransaction(ManualTime manualTime)
        {
            return new Transaction
            {
                BibTag = manualTime.Bib.Value.ToString(),
                DeviceID = DeviceID.ToUpper(),
                TUID = GetNextTUID(),
                TextContent = string.Empty,
                Time = manualTime.Time.Value,
                TransType = TransType.TIM,
                UUID = Guid.NewGuid(),
                TransactionSourceType = TransactionSourceType.Manual,
                EventType = EventType.Tag,
            };
        }

        public Transaction UbidiumPassToTransaction(PelvaNor.Ubidium.PassingResponse passingResponse, string ubidiumDeviceId)
        {
            EventType eventType;
            string bib = "0";
            string textContent = "";
            // A passing with only a marker becomes a Gpio event with bib "0". Otherwise it is
            // Active when an active read is present, else Passive, with the transponder id or "0"
            // as the bib.
            if (passingResponse.Passing.Marker != null && passingResponse.Passing.Active == null && passingResponse.Passing.Passive == null)
            {
                //  Only marker
                eventType = EventType.Gpio;
            }
            else
            {
                eventType = passingResponse.Passing.Active == null ? EventType.Passive : EventType.Active;
                bib = passingResponse.Passing.Transponder?.Id ?? "0";
            }

            return new Transaction
            {
                DeviceID = formatDeviceId(ubidiumDeviceId),
                BibTag = bib,
                EventType = eventType,
                TransType = TransType.TIM,
                Time = passingResponse.Passing.Time.Utc.ToDateTime(),
                TextContent = "UTC:1" + textContent,
                TransactionSourceType = TransactionSourceType.Ubidium,
                TUID = this.GetNextTUID(),
                UUID = Guid.NewGuid(),
            };
        }

        /// <summary>
        /// DeviceID "ab12" and serial "ct-5" give "AB12-CT-5".
        /// </summary>
        private string formatDeviceId(string timingDeviceId)
        {
            return (DeviceID + "-" + timingDeviceId).ToUpper();
        }

        /// <summary>
        /// The single-bit values 8, 4, 2 and 1 map to antennas 1 to 4, and 3 maps to 5. Any other
        /// value is returned unchanged, so 6 stays 6.
        /// </summary>
        private int GatorNumberToAntennaId(int gatorNumber)
        {
            /* Map gatornumber to antenna output.
            GatorNumber = 00001000  =>  AntennaId = 1
            GatorNumber = 00000100  =>  AntennaId = 2
            GatorNumber = 00000010  =>  AntennaId = 3
            GatorNumber = 00000001  =>  AntennaId = 4
            GatorNumber = 00000011  =>  AntennaId = 5
            */
            switch (gatorNumber)
            {
                case 8: return 1;
                case 4: return 2;
                case 3: return 5;
                case 2: return 3;
                case 1: return 4;
                default: return gatorNumber;
            }
        }

        /// <summary>
        /// Returns the MAC itself when the registry has no controller for it.
        /// </summary>
        public string MacAddressToSerial(string mac)
        {
            return ChronoTrackControllerRegistry.Instance.GetSerialFromMac(mac);
        }

        /// <summary>
        /// Increment, persist and pack happen under one lock, so two converters cannot get the same
        /// sequence number. The new value is persisted before the TUID is returned.
        /// </summary>
        private UInt64 GetNextTUID()
        {
            lock (this)
            {
                TUIDCounter++;
                SequenceDAO.Instance.SetSequenceNumber(TUIDCounter);
                return CalculateTUID(this.DeviceID, TUIDCounter);
            }
        }

        /// <summary>
        /// Manual sources give MANUAL. MiniTrack and Emit reads give GPI for Gpio events and SHO
        /// for Shooting events. Every other source or event gives TAG.
        /// </summary>
        public string GetDescriptionType(Transaction transaction)
        {
            if (transaction.TransactionSourceType == TransactionSourceType.Manual)
            {
                return "MANUAL";
            }
            else if (transaction.TransactionSourceType == TransactionSourceType.MiniTrack || transaction.TransactionSourceType == TransactionSourceType.Emit)
            {
                if (transaction.EventType == EventType.Gpio)
                {
                    return "GPI";
                }
                else if (transaction.EventType == EventType.Shooting)
                {
                    return "SHO";
                }
            }
            return "TAG";
        }

        /// <summary>
        /// DeviceID is parsed as hex and placed above bit 40, and the sequence fills the low 40
        /// bits. For example, "1A" with sequence 5 gives 26 × 2^40 + 5 = 28587302322181. Ids longer
        /// than six hex digits lose their top bits in the shift, sequences from 2^40 upward carry
        /// into the device bits, and a non-hex id throws FormatException.
        /// </summary>
        private UInt64 CalculateTUID(string deviceId, UInt64 sequenceNumber)
        {
            return (UInt64.Parse(deviceId, NumberStyles.HexNumber) << 40) + sequenceNumber;
        }

        /// <summary>
        /// Two lowercase hex digits per byte, in order: {0x0A, 0xFF} gives "0aff".
        /// </summary>
        public static string ToHexString(byte[] bytes)
        {
            string hexString = string.Empty;
            foreach (var b in bytes)
            {
                hexString += b.ToString("x2");
            }
            return hexString;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of source, giving 40 lowercase hex characters.
        /// </summary>
        public static string GetSha1Hash(string source)
        {
            var sha = new SHA1CryptoServiceProvider();
            return ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(source)));
        }

        /// <summary>
        /// Status transaction with a fixed version text and the bare uppercased DeviceID. Its
        /// Manual source makes GetDescriptionType report MANUAL.
        /// </summary>
        internal Transaction GetMKConnectTransaction()
        {
            return new Transaction
            {

                BibTag = null,
                DeviceID = DeviceID.ToUpper(),
                TUID = this.GetNextTUID(),
                Time = DateTime.Now,
                TransType = TransType.MK,
                TextContent = "V:TimeRecorder2026.03.05.1230",
                UUID = Guid.NewGuid(),
                AntennaID = 0,
                TransactionSourceType = TransactionSourceType.Manual,
                EventType = EventType.Status
            };
        }
    }
}
