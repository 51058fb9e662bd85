using System;
using PROTOCOL;

// Battle replays: whether battles are recorded (the game connection keeps their packets) and whether a replay is playing.
// A recorded battle is a file of game packets (header + body, as on the wire) under "replay/<record id>" of the
// download base; playing it feeds them to the packet handlers as if the server sent them.
public class NkBattleReplayManager
{
	const string REPLAY_FOLDER = "replay/";

	public bool SaveReplay = false;
	public bool IsReplay = false;

	private NkBattleReplayManager()
	{
	}

	public void RequestReplayinfiBattleHttp(long recordID)
	{
		NmMainFrameWork.m_instance.DownloadFileFromS3(NetSettings.DownloadBase + REPLAY_FOLDER + recordID, PlayReplay);
	}

	// an empty file: the battle was not recorded
	void PlayReplay(byte[] bytes)
	{
		IsReplay = true;
		int pos = 0;
		while (bytes.Length - pos >= PacketHeader.SIZE)
		{
			PacketHeader header = PacketHeader.Read(bytes, pos);
			if (header.size < PacketHeader.SIZE || bytes.Length - pos < header.size)
			{
				break;
			}
			byte[] body = new byte[header.size - PacketHeader.SIZE];
			Buffer.BlockCopy(bytes, pos + PacketHeader.SIZE, body, 0, body.Length);
			pos += header.size;
			NetReceiver.Dispatch(header, body);
		}
		IsReplay = false;
	}
}
