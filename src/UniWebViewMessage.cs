/*
 * Parses a URL-like string from the web view: the scheme is the text before the first "://", the
 * path runs up to the first "?", and "&"-separated key=value pairs go into args with values
 * URL-unescaped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A struct that represents a message parsed from a url sent by WebView.
/// </summary>
public struct UniWebViewMessage {
	
	/// <summary>
	/// Gets the raw message string the the message is constructed from.
	/// </summary>
	/// <value>The raw message string.</value>
	public string rawMessage {get; private set;}
	
	/// <summary>
	/// Gets the scheme of the message.
	/// </summary>
	/// <value>The scheme.</value>
	public string scheme {get; private set;}
	
	/// <summary>
	/// Gets the path of the message.
	/// </summary>
	/// <value>The path.</value>
	public string path {get; private set;}
	
	/// <summary>
	/// Gets the arguments of this message.
	/// </summary>
	/// <value>The arguments.</value>
	public Dictionary<string, string> args {get; private set;}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="UniWebViewMessage"/> struct.
	/// </summary>
	/// <param name="rawMessage">Raw message.</param>
	public UniWebViewMessage(string rawMessage) : this() {
		this.rawMessage = rawMessage;
		string[] comps = rawMessage.Split(new string[] {"://"}, StringSplitOptions.None);
		
		// With no "://" only rawMessage is set and an error is logged; scheme, path and args stay
		// null.
		if (comps.Length >= 2) {
			scheme = comps[0];
			
			string rest = string.Empty;
			for (int i=1; i<comps.Length; i++) {
				if (i > 1) {
					rest += "://";
				}
				rest += comps[i];
			}
			
			string[] pathComps = (rest).Split("?"[0]);
			path = pathComps[0].TrimEnd(new char[]{'/'});
			args = new Dictionary<string, string>();
			
			if (pathComps.Length > 1) {
				foreach (string keyValue in pathComps[1].Split("&"[0])) {
					string[] pair = keyValue.Split("="[0]);
					// Pieces without "=" are skipped, a repeated key keeps its last value, and
					// "k=a=b" stores only "a".
					if (pair.Length > 1) {
						args[pair[0]] = WWW.UnEscapeURL(pair[1]);
					}
				}
			}
		} else {
			Debug.LogError("[UniWebView] Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}
}
