/*
 * Asks a recorder for its cameras and turns each one into a child camera device of the given
 * parent. The parent's serialized connection details open an IidkClient, and a message handler
 * collects camera entries into a shared list until an "options-search" reply signals the end. The
 * method waits at most ten seconds for that signal, then builds one DeviceInfo per collected
 * camera, with the camera serialized into Data. It throws if the client is not connected or the
 * end signal never came.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXLAVO.Integration.Util;
using IXLAVO.Integriti.DbObjects;
using IXLAVO.Integriti.Integration.Interface;
using IXLAVO.Util;
using IXLAVO.Util.FileWriting;
using Newtonsoft.Json;
using InterfaceTypes = IXLAVO.Integriti.Integration.Interface.InterfaceTypes;

namespace AxxonIntellectPlugin
{
  public static class AxxonIntellectRefreshChildDevices
  {   
    public static List<InterfaceTypes.DeviceInfo> RefreshChildDevices(InterfaceTypes.DeviceInfo parentInfo) 
    {
      ///////////////////
      //Camera List//
      //////////////
      var deviceList = new List<InterfaceTypes.DeviceInfo>();
      var connectDetails = IntegrationSerializeHelper.DeserializeItem<RecorderConnectionDetails>(parentInfo.Data);
      var log = LoggingOracle.GetLog("AxxonIntellectLogger", "AxxonIntellectLogger.txt", parentInfo.Name);
      using var cameraListEnded = new AutoResetEvent(false);
      var cameraList = new List<AxxonIntellectCamera>();
      var _sync = new object();
      log.LogRefreshStart(parentInfo);
      cameraList.Clear();

      using(var iidkClient = new IidkClient(connectDetails.Address, connectDetails.User, 900, IidkClient.ResponceType.ResponceTypeJson, connectDetails.Password))
      {
        // Messages are handled in this callback rather than in line, so the list and the event are
        // shared with the waiting code below.
        EventHandler<IidkClient.MessageEventArgs> onMessageReceived = (s, e) =>
        {
          try
          {
            var data = JsonConvert.DeserializeObject<AxxonIntellectMessage>(e.Message);
            if (!data.Result.Equals("success"))
            {
              return;
            }

            // The "options-search" reply is the end marker: it releases the wait and then falls
            // through to the next check, which discards it.
            if (data.OperationId.Equals("options-search"))
            {
              cameraListEnded.Set();
            }
            if (!data.OperationId.Equals("cameras-list"))
            {
              return;
            }

            var camera = data.Data.ToObject<AxxonIntellectCamera>();
            // UId is a hash of the camera name, so cameras with equal names get equal UIds.
            camera.UId = FileLogger.GetHash256(camera.name, log);
            lock (_sync)
            {
              cameraList.Add(camera);
            }
          }
          catch (Exception ex)
          {
            // A bad message is only logged, so one faulty entry drops that camera without ending
            // the refresh.
            log.LogError("Error while processing a recorder message", ex);
          }
        };

        iidkClient.Disconnected += OnDisconnected;
        iidkClient.MessageReceived += onMessageReceived;

        iidkClient.Connect();

        var cameraListComplete = cameraListEnded.WaitOne(TimeSpan.FromSeconds(10));

        // Connection is checked first, so a failed connect is reported as such rather than as a
        // timeout.
        if (!iidkClient.IsConnected)
        {
          throw new Exception("Could not connect to the recorder " + parentInfo.Name + ".");
        }
        if (!cameraListComplete)
        {
          throw new Exception("The recorder " + parentInfo.Name + " did not send its whole camera list in time.");
        }
        log.LogConnected(parentInfo);

        lock (_sync)
        {
          log.LogCameraCount(parentInfo, cameraList.Count);
          foreach (var camera in cameraList)
          {
            var deviceInfo = InterfaceTypes.DeviceInfo.NewInterfaceMessage(parentInfo.Id, camera.int_obj_id, camera.name,
              InterfaceTypes.DeviceType.Camera);
            deviceInfo.Data = IntegrationSerializeHelper.SerializeItem(camera);
            deviceList.Add(deviceInfo);
          }
        }

        log.LogRefreshEnd(parentInfo);
        // Handlers are removed before Disconnect, so this deliberate close does not log the
        // disconnect message.
        iidkClient.Disconnected -= OnDisconnected;
        iidkClient.MessageReceived -= onMessageReceived;
        iidkClient.Disconnect();
        log.LogChildDevices(parentInfo, parentInfo.Id, deviceList);
        return deviceList;
      }
    }

    private static void OnDisconnected(object sender, EventArgs e)
    {
      (sender as IidkClient).LogMessage("Connection to the recorder was closed");
    }
  }
}
