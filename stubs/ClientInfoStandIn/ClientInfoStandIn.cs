/*
 * Stand-in for the scanning service behind IClientInfo: a server that scans the network, which
 * can't be had here and is not rebuilt. Made by DispatchProxy.Create<IClientInfo,
 * ClientInfoStandIn>(), it records each call it receives, operation name and arguments in order,
 * and answers with the default of the operation's return type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Fendavel.MInfraIS2.StandIn
{
	public class ClientInfoStandIn : DispatchProxy
	{
		public List<(string Operation, object[] Args)> Calls { get; } = new List<(string Operation, object[] Args)> ();

		protected override object Invoke (MethodInfo targetMethod, object[] args)
		{
			Calls.Add ((targetMethod.Name, args));
			Type returnType = targetMethod.ReturnType;
			return returnType.IsValueType && returnType != typeof (void) ? Activator.CreateInstance (returnType) : null;
		}
	}
}
