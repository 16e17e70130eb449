/*
 * Message data plus a base handler that tracks scheduled messages in a dictionary keyed by id;
 * subclasses do platform work, then call these.
 */
using System.Collections.Generic;

public class LocalPushMessage
{
	public string message;

	public string title;

	public int delayInSeconds;

	public string image;

	public int id;
}

public class AbstractLocalPushHandler
{
	protected Dictionary<int, LocalPushMessage> messages = new Dictionary<int, LocalPushMessage>();

	public virtual void Create(LocalPushMessage message)
	{
		// Dictionary.Add throws on a duplicate id, so each message needs a unique id before this
		// runs.
		messages.Add(message.id, message);
	}

	public virtual void Delete(LocalPushMessage message)
	{
		messages.Remove(message.id);
	}

	public virtual void DeleteById(int id)
	{
		messages.Remove(id);
	}

	public virtual void DeleteAll()
	{
		messages.Clear();
	}

	public virtual Dictionary<int, LocalPushMessage> GetPushMessages()
	{
		return messages;
	}

	public virtual LocalPushMessage GetPushMessageFromId(int id)
	{
		// Throws KeyNotFoundException for an id that was never registered.
		return messages[id];
	}

	public virtual void OnNotificationIdLoaded(int notificationId)
	{
	}
}
