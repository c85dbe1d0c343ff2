using System;
using System.Runtime.Remoting;
using MelvaTec;

namespace CalneRix.CardObjects
{
	/// <summary>
	/// Stands for a CardObject in the list of the reservation that holds it (in the card helper) and
	/// in the service, where the object itself lives in the helper. It is remotable, so the service
	/// can hand it on to the front end.
	/// </summary>
	public class CardObjectProxy : EndlessMarshalByRefObject, IDisposable
	{
		private readonly CardObject cardObject;
		private readonly Guid id;

		public CardObjectProxy(CardObject cardObject, Guid id)
		{
			this.cardObject = cardObject;
			this.id = id;
		}

		public Guid ID
		{
			get { return id; }
		}

		/// <summary>
		/// Asks the object to give up its card; true when it has.
		/// </summary>
		public bool RequestRelease()
		{
			return cardObject.RequestRelease();
		}

		/// <summary>
		/// Stops the object and frees its share of the card. An object whose card helper has gone
		/// is already stopped.
		/// </summary>
		public void Dispose()
		{
			try
			{
				cardObject.Dispose();
			}
			catch (RemotingException)
			{
			}
		}
	}
}
