// Stand-in for the client's connection to the game server: it keeps requests until the host answers them. An answer goes
// to the request's callback, or, when it was sent with none, to the command's listeners (as an error goes to its error listeners;
// every error is also raised as OnResultError).
// Left empty: OnHeartbeatServer (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.App.Net
{
    public static class SocketConnection
    {
        public class Request
        {
            public int Session;
            public string Command;
            public SpObject Table;
            public Action<SpRpcResult> Callback;
            public Action<SpRpcResult> ErrorCallback;
        }

        // Raised with the error of each request answered with one.
        public static event Action<int> OnResultError;

        public const string HeartbeatCommand = "heartbeat";
        private const long HeartbeatIntervalMs = 30000;

        // Requests sent and not yet answered, oldest first.
        public static readonly List<Request> Pending = new List<Request>();

        private static int _session;
        private static long _heartbeatTime;
        private static readonly Dictionary<string, Action<SpRpcResult>> _commandListeners = new Dictionary<string, Action<SpRpcResult>>();
        private static readonly Dictionary<string, Action<SpRpcResult>> _errorListeners = new Dictionary<string, Action<SpRpcResult>>();
        private static readonly List<int> _ignoreError = new List<int>();

        public static void SendAsync(string command, SpObject table, Action<SpRpcResult> callback = null, Action<SpRpcResult> error = null)
        {
            Pending.Add(new Request { Session = ++_session, Command = command, Table = table, Callback = callback, ErrorCallback = error });
        }

        public static void SendAsyncDiscRetry(string command, SpObject table, Action<SpRpcResult> callback = null, Action<SpRpcResult> error = null)
        {
            SendAsync(command, table, callback, error);
        }

        public static void SendDiscRetry(string command, SpObject table, Action<SpRpcResult> callback = null, Action<SpRpcResult> error = null)
        {
            SendAsync(command, table, callback, error);
        }

        public static void Send(string command, SpObject table, Action<SpRpcResult> callback = null, Action<SpRpcResult> error = null)
        {
            SendAsync(command, table, callback, error);
        }

        public static void ImplSendAsync(string command, SpObject table, Action<SpRpcResult> callback = null, Action<SpRpcResult> error = null)
        {
            SendAsync(command, table, callback, error);
        }

        public static void ImplSendAsyncDiscRetry(string command, SpObject table, Action<SpRpcResult> callback = null, Action<SpRpcResult> error = null)
        {
            SendAsync(command, table, callback, error);
        }

        // Stand-in only: the host answers a pending request (an Error other than 0 goes to the error side).
        public static void Answer(Request request, SpRpcResult result)
        {
            result.Session = request.Session;
            result.Protocol = new SpProtocol(request.Command);
            OnResult(result, false);
        }

        // Stand-in only: the host pushes a command to its listeners.
        public static void Push(string command, SpObject data)
        {
            OnResult(new SpRpcResult(data) { Protocol = new SpProtocol(command) }, true);
        }

        public static void AddCommandListener(string command, Action<SpRpcResult> listener)
        {
            Action<SpRpcResult> list;
            _commandListeners.TryGetValue(command, out list);
            _commandListeners[command] = list + listener;
        }

        public static void RemoveCommandListener(string command, Action<SpRpcResult> listener)
        {
            Action<SpRpcResult> list;
            if (_commandListeners.TryGetValue(command, out list))
            {
                _commandListeners[command] = list - listener;
            }
        }

        public static void AddErrorListener(string command, Action<SpRpcResult> listener)
        {
            Action<SpRpcResult> list;
            _errorListeners.TryGetValue(command, out list);
            _errorListeners[command] = list + listener;
        }

        public static void RemoveErrorListener(string command, Action<SpRpcResult> listener)
        {
            Action<SpRpcResult> list;
            if (_errorListeners.TryGetValue(command, out list))
            {
                _errorListeners[command] = list - listener;
            }
        }

        public static void AddIgnoreError(int error)
        {
            _ignoreError.Add(error);
        }

        public static void RemoveIgnoreError(int error)
        {
            _ignoreError.Remove(error);
        }

        public static bool IsIgnoredError(int error)
        {
            return _ignoreError.Contains(error);
        }

        private static long NowMs()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        // Any result counts as traffic, so it restarts the heartbeat timer.
        private static void OnResult(SpRpcResult result, bool isPush)
        {
            _heartbeatTime = NowMs();
            Action<SpRpcResult> handler;
            if (isPush)
            {
                if (_commandListeners.TryGetValue(result.Protocol.Name, out handler) && handler != null)
                {
                    handler(result);
                }
                return;
            }
            Request request = Pending.Find(r => r.Session == result.Session);
            if (request == null)
            {
                return;
            }
            Pending.Remove(request);
            if (result.Error != 0)
            {
                OnResultError?.Invoke(result.Error);
                if (_errorListeners.TryGetValue(request.Command, out handler) && handler != null)
                {
                    handler(result);
                }
                if (request.ErrorCallback != null)
                {
                    request.ErrorCallback(result);
                }
            }
            else if (request.Callback != null)
            {
                request.Callback(result);
            }
            else if (_commandListeners.TryGetValue(request.Command, out handler) && handler != null)
            {
                // A request sent with no callback: its answer reaches the command's listeners.
                handler(result);
            }
        }

        private static void OnTickHeartbeat(float deltaTime)
        {
            long now = NowMs();
            if (now - _heartbeatTime >= HeartbeatIntervalMs)
            {
                _heartbeatTime = now;
                SendAsync(HeartbeatCommand, null, OnHeartbeatServer);
            }
        }

        private static void OnHeartbeatServer(SpRpcResult result)
        {
        }
    }
}
