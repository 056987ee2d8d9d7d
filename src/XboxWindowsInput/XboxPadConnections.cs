/*
 * Tracks which joystick slots Unity reports as filled, and raises OnControlsChange when pad
 * controls become available or the last pad goes away. CheckConnections is meant to be polled. It
 * compares Unity's joystick name list with the stored status list, adds new slots, and switches
 * existing ones between Connected and Disconnected. A slot with an empty name counts as
 * disconnected. Slots are never removed, so the list indexes match Unity's joystick indexes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace XboxWindowsInput
{
    public static class XboxPadConnections
    {
        /// <summary>
        /// Raised with NoConnectedPads when a disconnect leaves no pads. Raised with
        /// PadControlsAvailable when a new connection brings the count to exactly one.
        /// </summary>
        public static Action<ControlsChangeInfo> OnControlsChange;

        private const int MAX_SUPPORTED_CONTROLLERS = 4;

        private enum ConnectionStatus { Disconnected, Connected }
        private enum ConnectionsChange { RemovedConnection, AddedConnection, AddedEmptyConnection }

        /// <summary>
        /// Status for each joystick index Unity has reported so far, in the same order.
        /// </summary>
        private static List<ConnectionStatus> controllerConnections = new List<ConnectionStatus>();

        public static void CheckConnections()
        {
            string[] joystickNames = UnityEngine.Input.GetJoystickNames();

            // An empty name array changes nothing, so the stored statuses stay as they were.
            if(joystickNames.Length > 0)
            {
                for(int i = 0; i < joystickNames.Length; i++)
                {
                    if(!string.IsNullOrEmpty(joystickNames[i]))
                    {
                        // If i + 1 is greater than Count, slot i has never been recorded. Every
                        // earlier index was handled in this same loop, so Add places the new
                        // status at index i. Example: with 2 recorded slots, i = 2 gives 3 > 2,
                        // and the entry lands at index 2.
                        if(i + 1 > controllerConnections.Count)
                        {
                            ControllerConnected();

                            Debug.Log($"New {joystickNames[i]} has connected! ID={i}");
                        }
                        else if(controllerConnections[i] == ConnectionStatus.Disconnected)
                        {
                            ControllerReconnected(i);

                            Debug.Log($"Controller with ID={i} has reconnected!");
                        }    
                    }
                    else
                    {
                        // An empty name at an index not yet recorded is stored as Disconnected,
                        // which keeps later indexes aligned.
                        if(i + 1 > controllerConnections.Count)
                        {
                            ControllerDetected();

                            Debug.Log($"A preregistered controller has been detected! ID={i}");
                        }
                        else if(controllerConnections[i] == ConnectionStatus.Connected)
                        {
                            ControllerDisconnected(i);

                            Debug.Log($"Controller with ID={i} has disconnected!");
                        }                         
                    }
                }
            }
        }

        public static int GetCurrentConnections()
        {
            // Counts only Connected entries, so empty slots are left out.
            return controllerConnections.FindAll(cc => cc == ConnectionStatus.Connected).Count;
        }
        
        private static void ControllerConnected()
        {
            controllerConnections.Add(ConnectionStatus.Connected);

            // A fifth slot or more is still stored; the only effect is a logged error.
            if(controllerConnections.Count > MAX_SUPPORTED_CONTROLLERS)
            {
                Debug.LogError(@"We currently support only 4 controllers");
            }

            EvaluateConnectionsChange(ConnectionsChange.AddedConnection);
        }

        private static void ControllerDetected()
        {
            controllerConnections.Add(ConnectionStatus.Disconnected);

            if (controllerConnections.Count > MAX_SUPPORTED_CONTROLLERS)
            {
                Debug.LogError(@"We currently support only 4 controllers");
            }

            EvaluateConnectionsChange(ConnectionsChange.AddedEmptyConnection);
        }

        private static void ControllerReconnected(int id)
        {
            controllerConnections[id] = ConnectionStatus.Connected;

            EvaluateConnectionsChange(ConnectionsChange.AddedConnection);
        }

        private static void ControllerDisconnected(int id)
        {
            controllerConnections[id] = ConnectionStatus.Disconnected;

            EvaluateConnectionsChange(ConnectionsChange.RemovedConnection);
        }

        private static void EvaluateConnectionsChange(ConnectionsChange changeInfo)
        {
            // Counted after the change. A count of 1 after an addition means this is the only
            // connected pad.
            int connections = GetCurrentConnections();

            // Only the moves to zero and to one raise the event. Going from 2 to 1 or from 1 to 2
            // raises nothing, and AddedEmptyConnection never raises it.
            if (connections == 0 && changeInfo == ConnectionsChange.RemovedConnection)
            {
                OnControlsChange?.Invoke(ControlsChangeInfo.NoConnectedPads);
            }
            else if (connections == 1 && changeInfo == ConnectionsChange.AddedConnection)
            {
                OnControlsChange?.Invoke(ControlsChangeInfo.PadControlsAvailable);
            }
        }

        public static bool IsPadConnected(int padId)
        {
            // Negative ids, and ids not yet seen, read as not connected instead of throwing.
            if (controllerConnections.Count <= padId || padId < 0)
            {
                return false;
            }
            else
            {
                return controllerConnections[padId] == ConnectionStatus.Connected;
            }
        }
    }
}
