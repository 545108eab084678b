using System;
using System.Linq;
using System.Collections.Generic;

using System.Net;
using System.Net.Sockets;

using System.IO;

namespace PlatformerPrototype
{
	public class NetworkTools
	{
		private int port = 9090;
		
		UdpClient listener;
		IPEndPoint groupEP;
		IPEndPoint broad;
		byte[] data;
		
		uint localId;
		uint local_high;
		Dictionary<uint, uint> high;
		
		/// <summary>
		/// TickCount as id lets receivers drop their own broadcasts; two machines starting on the
		/// same tick would ignore each other.
		/// </summary>
		public NetworkTools ()
		{
			high = new Dictionary<uint, uint>();
			local_high = 0;
			localId = (uint)Environment.TickCount;
			listener = new UdpClient(port);
			listener.EnableBroadcast = true;
			groupEP = new IPEndPoint(IPAddress.Any, port);
			// GHOST_ADDRESS names the ghost's address; unset, packets are broadcast.
			string to = Environment.GetEnvironmentVariable("GHOST_ADDRESS");
			broad = new IPEndPoint(to == null ? IPAddress.Broadcast : IPAddress.Parse(to), port);
		}
		
		/// <summary>
		/// Packet is 32 bytes: magic, sender id, rising counter, x, y, xv, yv, magic again, all
		/// little-endian.
		/// </summary>
		public void sendMessage(World w){
		
			//broadcast via udp! demo style!
			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write((uint)0xbeef);
			bw.Write(localId);
			bw.Write(local_high++);
			bw.Write(w.player.x);
			bw.Write(w.player.y);
			bw.Write(w.player.xv);
			bw.Write(w.player.yv);
			bw.Write((uint)0xbeef);
			
			bw.Flush();
			ms.Flush();
			data = ms.ToArray();
			listener.Send(data,data.Length,broad);
			
		}
		
		public void checkForMessages(World w){
			
			while (listener.Available >0) {
			
				data = listener.Receive(ref groupEP);
				
				// 4 * 8 is the exact packet size, so shorter datagrams are dropped before any
				// read.
				if (data == null || data.Length < 4 * 8) { //MAGIC1 + ID + COUNT + 4 FLOATS + MAGIC2
					Console.WriteLine("BAD LENGTH");
					continue;
				}
				
				// 0xbeef written little-endian starts with bytes ef be, so this rejects foreign
				// traffic without building a reader.
				if (data[0]!=0xef || data[1]!=0xbe) { //FAST MAGIC
					Console.WriteLine("Hex: {0:X}", data[0]);
					Console.WriteLine("BAD FAST MAGIC");
					continue;
				}
				
				MemoryStream ms = new MemoryStream(data);
				BinaryReader br = new BinaryReader(ms);
				
				uint magic = br.ReadUInt32();
				
				if (magic != 0xbeef) { //MAGIC1
					Console.WriteLine("BAD MAGIC");
					continue;
				}
				
				uint send_id = br.ReadUInt32();
				
				if (send_id == localId){  //LOCAL MACHINE
					Console.WriteLine("LOCAL ID");
					continue;
				}
				
				uint count = br.ReadUInt32(); //PACKAGE ID
				
				// Each sender has its own high, so a peer that starts again under a new id, or a
				// second peer, is not held to another's counter.
				uint last;
				high.TryGetValue(send_id, out last);
				if (count <= last){  //OLD PACKAGE
					Console.WriteLine("REMOTE HIGH");
					continue;
				}
				
				// The sender's high moves forward before the trailing magic is checked, so a packet
				// failing that check still advances it.
				high[send_id] = count;
				
				float ghost_x = br.ReadSingle();
				float ghost_y = br.ReadSingle();
				float ghost_dx = br.ReadSingle();
				float ghost_dy = br.ReadSingle();
				
				magic = br.ReadUInt32(); //MAGIC2
				
				if (magic != 0xbeef) {
					Console.WriteLine("BAD MAGIC 4");
					continue;
				}
				
				w.ghost_x = ghost_x;
				w.ghost_y = ghost_y;
				w.ghost_xv = ghost_dx;
				w.ghost_yv = ghost_dy;
				Console.WriteLine("gx: "+w.ghost_x);

				br.Close();
				ms.Close();
			}

		}
		
	}
}
