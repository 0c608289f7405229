/*
 * Wraps a SupportNote record behind read-only properties. Delete passes the wrapped note's id to
 * MyApp.SupportClient, and Create and Update pass its fields or the record itself.
 */
using System;

using CuteSoft.Chat.WinClient;

namespace LiveSupport
{
	public class Note
	{
		private SupportNote _note;
		
		public Note()
		{
			_note = new SupportNote();
		}
		
		/// <summary>
		/// Rejects null and any note whose NoteId is 0, so a Note built here always holds a nonzero
		/// id; the parameterless constructor skips this check.
		/// </summary>
		public Note(SupportNote note)
		{
			if (note == null)
			{
				throw new ArgumentNullException("note");
			}
			if (note.NoteId == 0)
			{
				throw new ArgumentException("note not exists");
			}
			_note = note;
		}

		public int NoteId
		{
			get { return _note.NoteId; }
		}

		public string OperatorName
		{
			get { return _note.OperatorName; }
		}
		
		public DateTime Time
		{
			get { return _note.UpdateTime; }
		}

		public string Title
		{
			get { return _note.Title; }
		}

		public string Content
		{
			get { return _note.Content; }
		}
		
		public string Color
		{
			get { return _note.Color; }
		}

		/// <summary>
		/// Swaps the wrapped record but, unlike the constructor, does not check NoteId.
		/// </summary>
		public void SetNote(SupportNote note)
		{
			if (note == null)
			{
				throw new ArgumentNullException("note");
			}
			_note = note;
		}
		
		public void Delete()
		{
			MyApp.SupportClient.DeleteNote(_note.NoteId);
		}

		private void Create()
		{
			MyApp.SupportClient.CreateNote(_note.Title, _note.Content, _note.Color);
		}
		
		private void Update()
		{
			MyApp.SupportClient.UpdateNote(_note);
		}

		private static string DefaultTitle
		{
			get { return "Untitled"; }
		}

		private static string DefaultContent
		{
			get { return "Untitled"; }
		}

		/// <summary>
		/// Returns the first line that is not blank after trimming, e.g. "\r\n  \n Hi \nBye" splits
		/// to ["  ", " Hi ", "Bye"], skips the blank one and returns "Hi".
		/// </summary>
		private static string GetTitle(string content)
		{
			string[] lines = content.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			// Empty content, or content made only of line breaks, leaves no entries.
			if (lines.Length == 0)
			{
				return DefaultTitle;
			}
			foreach (string line in lines)
			{
				string s = line.Trim();
				if (!string.IsNullOrEmpty(s))
				{
					return s;
				}
			}
			return DefaultTitle;
		}
	}
}
