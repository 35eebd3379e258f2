using UnityEngine;
using System.Collections.Generic;

public class PreloadTicketManager {

	/// <summary> Used to start when the list of tickets belong to the task is empty </summary>
	public delegate void ActionCallback();

	public PreloadTicketManager()
	{
	}

	public class Ticket
	{
		private Task task;

		public Ticket(Task _task)
		{
			task = _task;
		}

		public void Finish()
		{
			task.UpdateTask(this);
		}
	}

	public class Task
	{
		public ActionCallback callback;

		//--PRIVATE MEMBERS
		private List<Ticket> ticketList;

		public Task(ActionCallback _callback)
		{
			ticketList = new List<Ticket>();
			callback = _callback;
		}

		public Ticket AddTicket()
		{
			Ticket newTicket = new Ticket(this);
			ticketList.Add(newTicket);
			return newTicket;
		}
		
		public void UpdateTask(Ticket finishTicket)
		{
			ticketList.Remove(finishTicket);
			if (ticketList.Count == 0 && callback != null)
			{
				callback();
			}
		}
	}
}
