/*
 * Runs a TCP server that accepts IPv4 clients and exchanges text messages with them, each message
 * ended by a carriage return. TCPSvr owns the listening socket and wraps each accepted connection
 * in a ClientListener. It subscribes to that listener's events and raises its own DataArrived and
 * ClientDisconnected in turn. Construct the server, then call Start; each completed accept queues
 * the next until Stop. A ClientListener keeps one asynchronous receive pending at a time and
 * gathers bytes until a read ends in CR. It then splits the text and raises one DataArrived per
 * message.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Collections;

namespace PhoneCtl.NET
{
	#region TCPSvr Class
  public class TCPSvr
  {
		#region Constructor
		
		/// <summary>
		/// Server Constructor
		/// </summary>
		/// <param name="pi_iPort">The port to listen on</param>
		public TCPSvr(int pi_iPort)
		{
			try
			{
				m_oSvr = new Socket(AddressFamily.InterNetwork, SocketType.Stream,ProtocolType.Tcp);
				// Binds to the given port on every IPv4 interface; up to 10 connections may wait
				// to be accepted.
				m_oSvr.Bind(new IPEndPoint(IPAddress.Any, pi_iPort));
				m_oSvr.Listen(10);
				
				// Created once and reused for every BeginAccept, including the chained ones in
				// OnAccept.
				m_oCallBack = new AsyncCallback(OnAccept);
			}
			catch(Exception)
			{			
				// the port is taken or cannot be bound: the socket is closed and the caller told
				if(m_oSvr != null)
					m_oSvr.Close();
				m_oSvr = null;
				// Rethrows with the original stack, so the caller sees why the bind or listen
				// failed.
				throw;
			}
		}
		#endregion
		
		#region Attributes
		/// <summary>
		/// Delegate for data arrive.
		/// </summary>
		public delegate void DataArrivedHandler(object sender,DataArrivedArgs e);
		private AsyncCallback m_oCallBack = null;
		private Socket m_oSvr = null;
		/// <summary>
		/// True until Start runs. OnAccept reads it to decide whether to queue the next accept, and
		/// any accept failure sets it back to true.
		/// </summary>
		private bool m_fStopped = true;
		/// <summary>
		/// Sent once to each client right after it connects; null sends nothing.
		/// </summary>
		private string m_sHello = null;
		// clients leave from their own threads (ConnectionLost): lists are walked as snapshots
		private ArrayList m_oClients = ArrayList.Synchronized(new ArrayList());
		
		/// <summary>
		/// Event called when we receive data from a listener.
		/// </summary>
		public event DataArrivedHandler DataArrived;
		
		/// <summary>
		/// Delegate
		/// </summary>
		public delegate void ClientConnectedHandler(object sender,ClientConnectedArgs e);
		
		/// <summary>
		/// Event called when a client connects.
		/// </summary>
		public event ClientConnectedHandler ClientConnected;
		
		/// <summary>
		/// Event called when a client disconnects.
		/// </summary>
		public event ClientConnectedHandler ClientDisconnected;
		
		/// <summary>
		/// Greeting sent to each newly connected client.
		/// </summary>
		public string Hello
		{
			get{return m_sHello;}
			set{m_sHello = value;}
		}
		
		/// <summary>
		/// How many are currently connected to us?
		/// </summary>
		public int ActiveClients
		{
			// Counts listeners in the list, which OnAccept adds to and which disconnect handling
			// and Stop remove from.
			get{return m_oClients.Count;}
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// Start
		/// </summary>
		public void Start()
		{
			// Stop drops the socket and only the constructor creates one, so a stopped server
			// cannot be started again.
			if(m_oSvr == null)
				return;
			
			m_fStopped = false;
			
			try
			{
				// The listening socket travels as the async state, so OnAccept can call EndAccept
				// on it.
				m_oSvr.BeginAccept(m_oCallBack,m_oSvr);
			}
			catch(SocketException)
			{
				m_fStopped = true;
			}
		}
		
		/// <summary>
		/// Stop
		/// </summary>
		public void Stop()
		{
			if(m_oSvr == null)
				return;
			
			// Set first, so an OnAccept still running does not queue another accept.
			m_fStopped = true;
			
			// Closing each client's socket makes its pending receive fail, and that receive then
			// ends quietly.
			foreach(ClientListener l in m_oClients.ToArray())
			{
				l.Stop();
			}
			
			try
			{
				m_oClients.Clear();
				
				m_oSvr.Shutdown(SocketShutdown.Both);
			}
			catch(Exception)
			{
			}
			finally
			{
				// a listening socket is not connected, so Shutdown throws: it is closed all the same
				m_oSvr.Close();
			}
			
			try
			{
				m_oSvr = null;
			}
			catch(Exception)
			{
			}
		}
		
		private void OnAccept(IAsyncResult pi_oAR)
		{
			Socket oListener = null;
			Socket oClient = null;
			ClientListener oClientListener = null;
			
			try
			{
				oListener = (Socket)pi_oAR.AsyncState;
				oClient = oListener.EndAccept(pi_oAR);
				// Handlers are attached before the listener starts receiving, so no message or
				// disconnect is raised with nobody subscribed.
				oClientListener = new ClientListener(oClient);
				oClientListener.DataArrived += new ClientListener.DataArrivedHandler(l_oListener_DataArrived);
				oClientListener.ConnectionLost += new EventHandler(l_oListener_ConnectionLost);
				
				lock(m_oClients)
				{
					// Added before Start, so a broadcast or a disconnect for this client can
					// already find it in the list.
					m_oClients.Add(oClientListener);
				}
				
				oClientListener.Start();

				if(ClientConnected != null)
					ClientConnected(this,new ClientConnectedArgs(oClientListener));
				
				// The greeting goes after ClientConnected, so subscribers see the client before it
				// is greeted.
				if(m_sHello != null)
					oClientListener.Send(m_sHello);
        
				// Chains the next accept, so one accept is pending at a time.
				if(!m_fStopped)
					Start();
			}
			catch(SocketException)
			{
				m_fStopped = true;
			}
			catch(ObjectDisposedException)
			{
				//Stop() closed the listening socket while an accept was pending
				m_fStopped = true;
			}
		}

		/// <summary>
		/// Broadcast a message to all connected parties.
		/// </summary>
		/// <param name="pi_sXML"></param>
		public void Send(string pi_sXML)
		{
			// Each send is only queued here; completion and errors are handled per listener in
			// OnCallBackSend.
			foreach(ClientListener l in m_oClients.ToArray())
				l.Send(pi_sXML);
		}
		#endregion
		
		#region DataExchangeHandlers
		private void l_oListener_DataArrived(object sender, DataArrivedArgs e)
		{
			// Raised again with the server as sender; the originating listener is still in
			// e.Client.
			if(DataArrived!=null)
				DataArrived(this,e);
		}
		
		private void l_oListener_ConnectionLost(object sender, EventArgs e)
		{
			//client disconnected
			foreach(ClientListener listener in m_oClients.ToArray())
			{
				// If the sender was already removed, nothing happens and no ClientDisconnected is
				// raised.
				if(listener.Equals(sender))
				{
					// The socket is closed before subscribers hear of the disconnect, and removal
					// from the list comes last.
					listener.Stop();
					if(ClientDisconnected != null)
						ClientDisconnected(this,new ClientConnectedArgs(listener));
					
					m_oClients.Remove(listener);
					break;
				}
			}
		}
		#endregion
  }
	#endregion
	#region ClientArgs
	/// <summary>
	/// Client
	/// </summary>
	public class ClientArgs:EventArgs
	{
		/// <summary>
		/// Socket
		/// </summary>
		public Socket Socket;
		/// <summary>
		/// Quit
		/// </summary>
		public bool Quit;
	}

	/// <summary>
	/// Args for new connection.
	/// We send the listener.
	/// </summary>
	public class ClientConnectedArgs:EventArgs
	{
		public ClientListener Client;
		public ClientConnectedArgs(ClientListener pi_oClient)
		{			
			Client = pi_oClient;
		}
	}

	/// <summary>Data Arrived
	/// </summary>
	public class DataArrivedArgs:ClientArgs
	{
		/// <summary>
		/// XML
		/// </summary>
		public string XML = null;
		/// <summary>
		/// Client
		/// </summary>
		public ClientListener Client = null;
	}
	#endregion

	#region ClientListener Class
	/// <summary>
	/// Client Listener Class
	/// </summary>
	public class ClientListener
	{
		/// <summary>
		/// Delegate for data transfer events
		/// </summary>
		public delegate void DataArrivedHandler(object sender,DataArrivedArgs e);
		private AsyncCallback m_oCallBackRecv = null;
		private AsyncCallback m_oCallBackSend = null;
		private Socket m_oClient = null;
		private bool m_fStopped=false;

		/// <summary>
		/// Holds the bytes of a message not yet ended by CR; m_iOfs counts the filled bytes, and
		/// the next receive writes after them.
		/// </summary>
		private byte [] m_bBuffer = new byte[32768];
		private int m_iOfs = 0;

		/// <summary>
		/// Event is fired when data arrives from the client.
		/// </summary>
		public event DataArrivedHandler DataArrived;

		/// <summary>
		/// Event is fired when we detect a loss of connection.
		/// </summary>
		public event EventHandler ConnectionLost;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pi_oSocket"></param>
		public ClientListener(Socket pi_oSocket)
		{
			m_oClient = pi_oSocket;
			m_oCallBackRecv = new AsyncCallback(OnCallBack);
			m_oCallBackSend = new AsyncCallback(OnCallBackSend);
		}

		/// <summary>
		/// Start listening
		/// </summary>
		public void Start()
    {
			// Example: with 32768 bytes filled and no CR at the end, the buffer grows to 65536
			// bytes and the next receive continues at offset 32768.
			try
			{
				// a message longer than the buffer, before its CR: the buffer grows
				if(m_iOfs == m_bBuffer.Length)
					Array.Resize(ref m_bBuffer, m_bBuffer.Length * 2);
				// Only the free space after m_iOfs is offered, and OnCallBack calls Start again to
				// queue the next receive.
				if(m_fStopped == false)
					m_oClient.BeginReceive(m_bBuffer,m_iOfs,m_bBuffer.Length-m_iOfs,SocketFlags.Partial,m_oCallBackRecv,null);
			}
			catch(SocketException e)
			{
				//10053: client disconnected
				if(e.ErrorCode == (int)SocketError.ConnectionAborted || e.ErrorCode == (int)SocketError.ConnectionReset)
				{
					// Only an aborted or reset connection is reported; other socket errors just
					// stop receiving without notice.
					if(ConnectionLost!=null)
						ConnectionLost(this,new EventArgs());
				}
				
				m_fStopped = true;
			}
    }
		/// <summary>
		/// Stop listening
		/// </summary>
		public void Stop()
		{
			try
			{
				// Set before closing, so a receive that completes with zero bytes is not reported
				// as a lost connection and no new receive is queued.
				m_fStopped=true;
				try
				{
					m_oClient.Shutdown(SocketShutdown.Both);
				}
				catch(SocketException)
				{
					// a connection the client has reset is no longer connected; it is closed all the same
				}
				m_oClient.Close();
				// A second Stop then throws on the null socket inside the outer try and does
				// nothing.
				m_oClient = null;
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Send data to the connected client.
		/// </summary>
		/// <param name="pi_sXML"></param>
		public void Send(string pi_sXML)
		{
			try
			{
				// Workaround to send charsets that are not supported by .NET
				string sEncoding = "iso-8859-1";

				// Only try to figure out the xml encoding if we are sending xml
				if(pi_sXML.StartsWith("<?"))
				{
					int iPos = pi_sXML.IndexOf("encoding=\"");
					if(iPos > -1)
					{
						// Example: for <?xml version="1.0" encoding="UTF-8"?>, iPos points at the
						// text encoding=". Adding 10 skips those ten characters, and the substring
						// runs to the next quote, giving UTF-8.
						sEncoding = pi_sXML.Substring(iPos+10,pi_sXML.IndexOf("\"",iPos+10)-(iPos+10));
	
						// For some reason the charset does not get parsed directly.
						// There is a blank inserted.
						sEncoding = sEncoding.Trim();

						// Bare 8859 charset names get the iso- prefix.
						if(sEncoding.StartsWith("8859"))
							sEncoding = "iso-" + sEncoding;
					}
				}

				// A stopped listener drops the message silently. Example: text a CR b is sent as
				// a&#13;b followed by one CR, so the receiver sees a single message.
				if(m_fStopped == false)
				{
					// CR ends a message: one inside (SMS text, modem replies) goes as a reference
					byte [] b = System.Text.Encoding.GetEncoding(sEncoding).GetBytes(pi_sXML.Replace("\r", "&#13;") + "\r");
					m_oClient.BeginSend(b,0,b.Length,SocketFlags.Partial,m_oCallBackSend,null);
				}
			}
			catch(SocketException e)
			{
				//10053: client disconnected
				if(e.ErrorCode == (int)SocketError.ConnectionAborted || e.ErrorCode == (int)SocketError.ConnectionReset)
				{
					if(ConnectionLost!=null)
						ConnectionLost(this,new EventArgs());
				}
			}
		}
		
		private void OnCallBack(IAsyncResult pi_oAR)
		{
			try
			{
				//End Receive
				int iRead = m_oClient.EndReceive(pi_oAR);
				//0 bytes: client closed the connection (not we, by Stop)
				if(iRead == 0 && m_fStopped == false)
					throw new SocketException((int)SocketError.ConnectionReset);
				// New bytes are appended after those kept from earlier reads of an unfinished
				// message.
				m_iOfs += iRead;

				// A batch is handed out only when the data read so far ends in CR; a chunk ending
				// mid-message waits for more bytes.
				if((m_iOfs>0)&&(m_bBuffer[m_iOfs-1]=='\r'))
				{
					//Transfer Data
					if(DataArrived != null)
					{
						DataArrivedArgs oConnData = new DataArrivedArgs();
						oConnData.Socket = m_oClient;
						oConnData.Client = this;
						// Decoded as UTF-8 whatever encoding Send used, with the trailing CR cut
						// off before splitting. Example: bytes A CR B CR give m_iOfs 4; the first
						// 3 bytes decode to A CR B, which splits into A and B.
						string [] sMessages = System.Text.Encoding.UTF8.GetString(m_bBuffer, 0, m_iOfs-1).Split("\r".ToCharArray());
						foreach(string s in sMessages)
						{

							// One args object is reused for every message of the batch, so a Quit
							// set by a handler stays set for the rest.
							oConnData.XML = s;
							DataArrived(this,oConnData);
							if(oConnData.Quit==true)
							{
								// The remaining messages of the batch are still delivered; only
								// the next receive is skipped.
								m_fStopped = true;
							}
						}
					}
					// Reset only after a complete batch, so a partial message always starts at the
					// beginning of the buffer.
					m_iOfs = 0;
				}

				//Enqueue Another Notification
				if(m_fStopped == false)
					Start();
			}  
			catch(SocketException e)
			{
          //10053: client disconnected
				if(e.ErrorCode == (int)SocketError.ConnectionAborted || e.ErrorCode == (int)SocketError.ConnectionReset)
				{
					// Covers the zero-byte read turned into a reset above; the server then stops
					// and removes this listener.
					if(ConnectionLost!=null)
						ConnectionLost(this,new EventArgs());
				}
				m_fStopped = true;
			} 
			catch(Exception)
			{
				//Stop() closed the socket while a receive was pending
				m_fStopped = true;
			}
		}

		private void OnCallBackSend(IAsyncResult pi_oAR)
		{
			try
			{
				// After Stop the socket is null, so a completing send is dropped without EndSend.
				if(m_oClient != null)
					m_oClient.EndSend(pi_oAR);
			}
			catch(SocketException e)
			{
				//10053: client disconnected
				if(e.ErrorCode == (int)SocketError.ConnectionAborted || e.ErrorCode == (int)SocketError.ConnectionReset)
				{
					if(ConnectionLost!=null)
						ConnectionLost(this,new EventArgs());
				}

				m_fStopped = true;
			} 
			catch(ObjectDisposedException)
			{
				//Stop() closed the socket while a send was pending
				m_fStopped = true;
			}
		}
	}
	#endregion
}
