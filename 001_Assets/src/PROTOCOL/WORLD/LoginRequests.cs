// Requests of the login flow whose answers NrReceiveGame handles (WS_USER_LOGIN_ACK, WS_CLIENT_VERIFY_ACK,
// WS_CONNECT_GAMESERVER_ACK); the flow that sends them is the bootstrap's.
using System;

[Serializable]
public class WS_USER_LOGIN_REQ
{
	public char[] szUUID = new char[0];
	public char[] szAuthKey = new char[0];
}

[Serializable]
public class WS_CLIENT_VERIFY_REQ
{
	public int nVersion;
}

[Serializable]
public class WS_CONNECT_GAMESERVER_REQ
{
	public long PersonID;
}
