/*
 * Replaces two SocketConnection handlers and adds CheckTime, which forces a heartbeat tick to sync
 * server time and then runs a callback. OnResult saves the private static _heartbeatTime before
 * the replaced handler runs and restores it afterward, so handling a result leaves that value
 * unchanged. OnHeartbeatServer updates the server timestamp, then runs and clears the callback
 * stored by CheckTime.
 */
using Qingame.Sproto;
using System;
using UnityEngine;
using wxb;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(Dalnoro.App.Net.SocketConnection))]
	internal class HotSocketConnection
	{
		private static wxb.Hotfix __Hotfix_OnResult;
		public static Action callBack;
		private static float _time;
		[ReplaceFunction]
		private static void OnResult(SpRpcResult result, bool isPush)
		{
			long heartbeatTime = (long)ClassPrivateTool.GetStaticNoPublicField(typeof(SocketConnection), "_heartbeatTime");
			__Hotfix_OnResult.Invoke(null, result, isPush);
			ClassPrivateTool.SetStaticNoPublicField(typeof(SocketConnection), "_heartbeatTime", heartbeatTime);
		}
		[ReplaceFunction]
		private static void OnHeartbeatServer(SpRpcResult result)
		{
			TimeManager.UpdateServerTimestamp(result.Data["timestamp"].AsLong());
			if (callBack != null)
			{
				callBack();
			}
			callBack = null;
		}

		public static bool CheckTime(GameObject go, System.Action back, DateTime checkTime)
		{
			// Rejects the call if it comes within 2 seconds of the last accepted one, if go is
			// null, or if checkTime is more than 15 seconds away from server local time. Otherwise
			// it zeroes _heartbeatTime and calls OnTickHeartbeat with 0.
			if (Time.time - _time < 2 || go == null)
			{
				return false;
			}
			double total = (TimeManager.GetServerLocalDateTime() - checkTime).TotalSeconds;
			if(total < -15 || total > 15)
			{
				return false;
			}
			_time = Time.time;
			// Only one callback is held at a time; a later accepted call replaces an earlier one
			// that is still waiting.
			callBack = back;
			ClassPrivateTool.SetStaticNoPublicField(typeof(SocketConnection), "_heartbeatTime", 0);
			ClassPrivateTool.CallStaticMethod(typeof(SocketConnection), "OnTickHeartbeat",new object[] {0f });
			return true;
		}
	}
}
