// Stands in for UniRx's ObservableWWW: Post makes a real HTTP POST of the form fields (HttpClient) on
// each subscription and gives the body; a failed request or an HTTP error status is an error.
using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx {
	public static class ObservableWWW {
		static readonly HttpClient http = new HttpClient();

		public static IObservable<string> Post(string url, WWWForm form) {
			List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>(form.Fields);
			return Rx.FromAsync(async cancel => {
				using (HttpResponseMessage response = await http.PostAsync(url, new FormUrlEncodedContent(fields), cancel)) {
					string body = await response.Content.ReadAsStringAsync(cancel);
					if (!response.IsSuccessStatusCode) {
						throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase + " " + body, null, response.StatusCode);
					}
					return body;
				}
			});
		}
	}
}
