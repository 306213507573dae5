// Stand-in for Unity's WWW and WWWForm: a real HTTP POST of the form's fields (HttpClient).
// The request starts when the WWW is made; the player loop waits for it at the next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}

	public class WWW
	{
		/// <summary>
		/// A request here gives up after 30 seconds, while Unity's WWW has no timeout of its own.
		/// </summary>
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		internal static readonly List<WWW> s_Pending = new List<WWW>();
		internal static int s_Started;

		readonly Task m_Task;
		string m_Text = string.Empty;
		string m_Error;
		volatile bool m_Done;

		public WWW(string url, WWWForm form)
		{
			s_Started++;
			s_Pending.Add(this);
			m_Task = Send(url, form);
		}

		async Task Send(string url, WWWForm form)
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.PostAsync(url, new FormUrlEncodedContent(form.m_Fields)).ConfigureAwait(false))
				{
					m_Text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e.GetBaseException().Message;
			}
			m_Done = true;
		}

		public bool isDone
		{
			get { return m_Done; }
		}

		public string text
		{
			get { return m_Done ? m_Text : string.Empty; }
		}

		public string error
		{
			get { return m_Error; }
		}

		internal static void WaitForPending()
		{
			foreach (WWW www in s_Pending.ToArray())
				www.m_Task.Wait();
			s_Pending.Clear();
		}
	}
}
