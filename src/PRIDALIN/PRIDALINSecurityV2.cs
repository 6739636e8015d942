/*
 * Tries a TCP connection to Constants.ServerIP on port 61000, waiting up to five seconds for it.
 * ValidateSystem returns an empty string when every step succeeds and the exception's message when
 * one throws.
 */
using UnityEngine;
using System.Net.Sockets;
using System;
namespace PRIDALIN
{
	public class PRIDALINSecurityV2
	{
		public PRIDALINSecurityV2 ()
		{
		}
		
		public static string ValidateSystem(string pcData)
		{
			try
			{
				TcpClient tcpC = new TcpClient();
                IAsyncResult result = tcpC.BeginConnect(Constants.ServerIP, 61000, null, null);

                bool success = result.AsyncWaitHandle.WaitOne(5000, true);
                if (!success)
                {
                }
                else
                {
                    // we have connected
                    tcpC.EndConnect(result);
                }

                NetworkStream tcpS = tcpC.GetStream();
				string response = string.Empty;
				tcpS.Close();
				tcpC.Close();
				return response;
			}
			catch(Exception e)
			{
				return e.Message; 
			}
		}
	}
}
