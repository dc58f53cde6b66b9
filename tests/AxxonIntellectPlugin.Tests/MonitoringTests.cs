using System;
using System.Linq;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;
using Xunit;

namespace AxxonIntellectPlugin.Tests
{
    /// <summary>
    /// The persisted connection: Intellect's events, states and plates as Integriti receives them.
    /// </summary>
    public class MonitoringTests : IDisposable
    {
        /// <summary>
        /// The json parameter is itself a JSON string, so each hypothesis put in place of
        /// HYPOTHESES needs its quotes escaped twice.
        /// </summary>
        private const string LprDetected = "{\"Action\":\"LPR_DETECTED\",\"Type\":\"VITLPR\",\"Id\":\"7\",\"Params\":{\"json\":\"{\\\"hypotheses\\\":[HYPOTHESES]}\"}}";
        private readonly Harness integriti = new Harness();
        private DeviceInfo gateway;

        public void Dispose()
        {
            this.integriti.Plugin.StopPersistedConnection(this.gateway.Id);
            this.integriti.Dispose();
        }

        private void Monitor(Action<RecorderConnectionDetails> change = null)
        {
            this.gateway = this.integriti.RefreshedGateway(change);
            this.integriti.Plugin.BeginPersistedConnection(this.gateway);
            // The plugin asks for the configuration before it subscribes; both lines are taken
            // here so they are not left in Received.
            Assert.Equal("{\"Action\":\"GET_CONFIG\"}", this.integriti.NextReceived());
            Assert.Equal("{\"Action\":\"SUBSCRIBE\"}", this.integriti.NextReceived());
        }

        private void Send(string action, string type, int id, string parameters = "{}")
        {
            this.integriti.Server.Broadcast($"{{\"Action\":\"{action}\",\"Type\":\"{type}\",\"Id\":\"{id}\",\"Params\":{parameters}}}");
        }

        [Fact]
        public void EventsBecomeCameraEventsAndStatesUntilStopped()
        {
            Monitor();

            Send("ARM", "CAM", 1);
            this.integriti.WaitForOutput("EVENT [Gate] Armed: CAM 1");
            Send("OBJECT_STATE", "CAM", 2, "{\"objtype\":\"CAM\",\"objid\":2,\"state\":\"IsConnected=false\"}");
            this.integriti.WaitForOutput("STATE [Car park] Disconnected: IsConnected=false");
            Send("REC_STOP", "CAM", 3, "{\"failed\":1}");
            this.integriti.WaitForOutput("EVENT [Lobby] Recording Stopped: CAM 3 (Failed Recording Stopped)");

            // Events sent after stopping must produce nothing; only "Disarmed" is checked because
            // "Armed" was already written before the stop.
            this.integriti.Plugin.StopPersistedConnection(this.gateway.Id);
            Send("DISARM", "CAM", 1);
            Send("ARM", "CAM", 3);
            // Gives the plugin time in which any output would appear.
            System.Threading.Thread.Sleep(500);
            Assert.DoesNotContain("Disarmed", this.integriti.Output);
        }

        [Fact]
        public void PlatesReachIntegritiOnTheCameraOfTheirLprObject()
        {
            Monitor(a => a.AutoSaveLPRSnapshotsToEvidence = true);

            // The timestamp is in microseconds: 1765448130000000 / 1,000,000 = 1765448130 seconds,
            // as asserted below; plate_img is base64 and is expected as the bytes 1, 2, 3.
            Send("NUMBER_DETECTED", "VITLPR", 7, "{\"plate\":\"ABC123\",\"validity\":87,\"timestamp\":1765448130000000,\"plate_img\":\"AQID\"}");
            // Of the two hypotheses the one with the higher oCRQuality (91 over 60) is expected,
            // keeping its +01:00 offset.
            this.integriti.Server.Broadcast(LprDetected.Replace("HYPOTHESES",
                "{\\\"oCRQuality\\\":60,\\\"plateFull\\\":\\\"XYZ788\\\",\\\"timeBest\\\":\\\"2026-12-11T10:15:30.000+00:00\\\"}," +
                "{\\\"oCRQuality\\\":91,\\\"plateFull\\\":\\\"XYZ789\\\",\\\"timeBest\\\":\\\"2026-12-11T10:15:31.000+01:00\\\"}"));
            Harness.WaitFor(() => this.integriti.Plates.Count == 2);

            var number = this.integriti.Plates[0];
            Assert.Equal(("ABC123", 1, 87, DateTimeOffset.FromUnixTimeSeconds(1765448130)), (number.VehicleDescription, number.DeviceInfo.ID, number.Confidence, number.Timestamp));
            Assert.Contains("EVIDENCE [Axxon Intellect License Plate Detected] 3 bytes", this.integriti.Output);
            Assert.Equal(new byte[] { 1, 2, 3 }, number.LPRImage);
            var lpr = this.integriti.Plates[1];
            Assert.Equal(("XYZ789", 1, 91, new DateTimeOffset(2026, 12, 11, 10, 15, 31, TimeSpan.FromHours(1))), (lpr.VehicleDescription, lpr.DeviceInfo.ID, lpr.Confidence, lpr.Timestamp));
        }

        [Fact]
        public void LprWithoutHypothesesIsRefused()
        {
            Monitor();

            this.integriti.Server.Broadcast(LprDetected.Replace("HYPOTHESES", ""));
            this.integriti.WaitForOutput("Unable to parse LPR detected.");
            Assert.Empty(this.integriti.Plates);
        }

        [Fact]
        public void EventsAreFilteredByActionAndObjectTypeAndUnknownCamerasAreNamed()
        {
            Monitor(a =>
            {
                a.ActionTypes = string.Join(",", new[] { AxxonIntellectActionType.DISARM, AxxonIntellectActionType.NUMBER_DETECTED }.Cast<int>());
                a.ObjectTypes = ((int)AxxonIntellectObjectType.CAM).ToString();
            });

            // ARM is not an enabled action and GRAY is not an enabled object type, so both are
            // dropped; camera 9 is not on the gateway, so its plate is reported under the
            // gateway's name with "not found".
            Send("ARM", "CAM", 1);
            Send("DISARM", "GRAY", 4);
            Send("NUMBER_DETECTED", "CAM", 9, "{\"plate\":\"NOCAM1\",\"validity\":50}");
            // Sent last: once its output appears, the earlier messages are taken as handled.
            Send("DISARM", "CAM", 1);

            this.integriti.WaitForOutput("EVENT [Gate] Disarmed: CAM 1");
            Assert.Contains("EVENT [Intellect] Number Detected: NOCAM1 CAM 9 not found", this.integriti.Output);
            Assert.DoesNotContain("Armed:", this.integriti.Output);
            Assert.DoesNotContain("GRAY", this.integriti.Output);
        }

        [Fact]
        public void ReconnectsAfterTheConnectionIsLost()
        {
            Monitor();

            this.integriti.Server.Dispose();
            this.integriti.WaitForOutput("Intellect: connection closed");
            this.integriti.StartServer();
            // The longer wait allows time for the plugin to reconnect to the restarted server.
            this.integriti.WaitForOutput("Intellect: reconnected", 20);

            Send("ARM", "CAM", 2);
            this.integriti.WaitForOutput("EVENT [Car park] Armed: CAM 2");
        }
    }
}
