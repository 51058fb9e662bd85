// Stand-in for the game's server (part of the server stand-in): the reply file, "on <REQUEST>" then the packets to answer with.
using System;
using System.Collections.Generic;
using System.Text;

namespace ServerStandIn
{
	// One packet to send: its name (or a bare number: an id with an empty body), the field values, and the
	// structs that follow it in the same packet ("+ NAME field=value" lines).
	public class ReplyPacket
	{
		public string Name;

		public List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

		public List<ReplyPacket> Followers = new List<ReplyPacket>();
	}

	// Reply file:
	//   # comment
	//   on CONNECT                      packets sent when a client connects to the login port
	//   on CONNECT_GAME                 packets sent when a client connects to the game port
	//   on GS_FRIEND_APPLY_REQ          packets sent when this request arrives
	//   GS_FRIEND_APPLY_ACK i32Result=0 szName="two words" kInfo.i32Level=3 i64Ids=1,2,3 i64SequenceID=$seq
	//   + USER_FRIEND_INFO nPersonID=5  a struct written after the packet above, in the same packet
	//   + BATTLE_SOLDIER_INFO BattleSkillData.1.BattleSkillUnique=601   a number in a field path: an array's element (from 0)
	// "$seq" is the request's sequence number, "$name" the value of the request's field "name".
	public class ReplyBook
	{
		public const string CONNECT = "CONNECT";

		private Dictionary<string, List<ReplyPacket>> m_kReplies = new Dictionary<string, List<ReplyPacket>>();

		public static ReplyBook Parse(string text)
		{
			ReplyBook book = new ReplyBook();
			List<ReplyPacket> current = null;
			int lineNo = 0;
			foreach (string raw in text.Split('\n'))
			{
				lineNo++;
				string line = raw.Trim();
				if (line.Length == 0 || line[0] == '#')
				{
					continue;
				}
				List<string> words = Split(line);
				if (words[0] == "on" && words.Count == 2)
				{
					if (!book.m_kReplies.TryGetValue(words[1], out current))
					{
						current = new List<ReplyPacket>();
						book.m_kReplies[words[1]] = current;
					}
					continue;
				}
				if (current == null)
				{
					throw new FormatException("reply file line " + lineNo + ": packet before any 'on <REQUEST>'");
				}
				bool follower = words[0] == "+";
				if (follower)
				{
					words.RemoveAt(0);
					if (current.Count == 0 || words.Count == 0)
					{
						throw new FormatException("reply file line " + lineNo + ": '+' without a packet before it");
					}
				}
				ReplyPacket packet = new ReplyPacket();
				packet.Name = words[0];
				for (int i = 1; i < words.Count; i++)
				{
					int pos = words[i].IndexOf('=');
					if (pos <= 0)
					{
						throw new FormatException("reply file line " + lineNo + ": '" + words[i] + "' is not field=value");
					}
					packet.Fields.Add(new KeyValuePair<string, string>(words[i].Substring(0, pos), words[i].Substring(pos + 1)));
				}
				if (follower)
				{
					current[current.Count - 1].Followers.Add(packet);
				}
				else
				{
					current.Add(packet);
				}
			}
			return book;
		}

		public List<ReplyPacket> GetReplies(string request)
		{
			List<ReplyPacket> replies;
			return m_kReplies.TryGetValue(request, out replies) ? replies : new List<ReplyPacket>();
		}

		// words separated by blanks; "..." keeps blanks inside a word (the quotes are dropped)
		private static List<string> Split(string line)
		{
			List<string> words = new List<string>();
			StringBuilder word = new StringBuilder();
			bool quoted = false;
			bool any = false;
			foreach (char c in line)
			{
				if (c == '"')
				{
					quoted = !quoted;
					any = true;
				}
				else if (char.IsWhiteSpace(c) && !quoted)
				{
					if (any)
					{
						words.Add(word.ToString());
					}
					word.Length = 0;
					any = false;
				}
				else
				{
					word.Append(c);
					any = true;
				}
			}
			if (any)
			{
				words.Add(word.ToString());
			}
			return words;
		}
	}
}
