using PROTOCOL.GAME;
using UnityEngine.Events;

namespace PROTOCOL
{
	// The handler delegate and the event types of NrReceiveGame's event hub (its fields are in NrReceiveGame_Core.cs).
	internal partial class NrReceiveGame
	{
		/// <summary>
		/// Every handler must match this signature exactly, since registration binds only methods
		/// with this single parameter.
		/// </summary>
		public delegate void ReceivePaketFunction(NkDeserializePacket kDeserializePacket);

		public class InfiniNotifsGetAckEvent : UnityEvent<GS_MAILBOX_INFO> { }

		public class MailboxMineAckEvent : UnityEvent<GS_MAILBOX_INFO[]> { }

		public class WarehouseSupplyReportAckEvent : UnityEvent<global::GAME.SUPPLY_REPORT_RESOURCE_INFO[]> { }

		public class NameSetEvent : UnityEvent<int> { }
	}
}
