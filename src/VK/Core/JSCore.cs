/*
 * Bridges a Unity web player to the VK JavaScript API by building JavaScript source as strings and
 * running it in the page with Application.ExternalEval. Each method fills placeholder words in a
 * script template with JavaScript literals made by Quote. Results travel back through
 * unity.SendMessage to the GameObject named by GameObjName, calling the method whose name the
 * caller passed. Init sets the global unity handle that the callback scripts use, so it has to run
 * before them. Api and GetParams append the toXml helpers from ObjToXml so that their scripts can
 * turn results into XML text.
 */
using UnityEngine;
using System;
using VK;

namespace VK.Core
{
    public static class JSCore
    {
        /// <summary>
        /// Name of the receiving GameObject. It is read when each script is built, so changing it
        /// affects only scripts built afterward, and handlers already registered keep the old name.
        /// </summary>
        public static string GameObjName = "Communicator";
        public static void Init(string callback)
        {
            // Assigns the page-global unity from GetUnity() before calling VK.init. Callback is
            // replaced with the quoted callback name, so an empty name gives ''.length, which is
            // zero, and no message is sent; a null name also becomes '' through Quote.
            Application.ExternalEval(("unity = GetUnity();" +
                                    "VK.init(function()" +
                                    "{" +
                                        "if (Callback.length != 0)" +
                                    "{" +
                                        "unity.SendMessage(GameObjName, Callback, '');" +
                                    "}" +
                                    "});").Replace("GameObjName", Quote(GameObjName)).Replace("Callback", Quote(callback)));
        }
        public static void CallMethod(string methodName, string Params)
        {
            // The Replace calls bind only to the final string literal, so the VKCallMethod
            // definition keeps its parameter names and only the call receives the quoted values.
            // Params is split on commas: 'a' calls VK.callMethod(name, 'a') and 'a,b' calls
            // VK.callMethod(name, 'a', 'b'). Three or more parts match no case and nothing is
            // called. An empty string splits into one empty part and goes through case 1.
            Application.ExternalEval("function VKCallMethod(MethodName, Params) {" +
                                        "ParArray = Params.split(',');" +
                                        "switch (ParArray.length)" +
                                        "{" +
                                            "case 0:" +
                                            "VK.callMethod(MethodName);" +
                                            "break;" +
                                            "case 1:" +
                                            "VK.callMethod(MethodName, Params);" +
                                            "break;" +
                                            "case 2:" +
                                            "VK.callMethod(MethodName, ParArray[0], ParArray[1]);" +
                                            "break;" +
                                        "}" +
                                    "}" +
                                    "VKCallMethod(MethodName, Params)".
                                            Replace("MethodName", Quote(methodName)).
                                            Replace("Params", Quote(Params)));
        }
        public static void AddCallback(string eventName, string callback)
        {
            // The registered handler joins all of its arguments with commas and sends them as one
            // string, so (12, 'ok') arrives as '12,ok'. With no arguments, arguments[-1] is
            // undefined and the text sent is 'undefined'.
            Application.ExternalEval(("VK.addCallback(EventName, function()" +
                                                            "{" +
                                                                "var prs = '';" +
                                                                "for (var i = 0; i < arguments.length - 1; i++)" +
                                                                "{" +
                                                                    "prs += arguments[i] + ',';" +
                                                                "}" +
                                                                "prs += arguments[arguments.length - 1];" +
                                                                "unity.SendMessage(GameObjName, CallbackName, prs);" +
                                                            "});").
                                        Replace("GameObjName", Quote(GameObjName)).
                                            Replace("EventName", Quote(eventName)).
                                            Replace("CallbackName", Quote(callback)));
        }
        public static void RemoveCallback(string eventName, string callback)
        {
            // Hands VK.removeCallback a newly created function that sends an empty message to the
            // callback, using the same placeholder substitution as AddCallback.
            Application.ExternalEval(("VK.removeCallback(EventName, function()" +
                                                        "{" +
                                                            "unity.SendMessage(GameObjName, CallbackName, '');" +
                                                        "});").
                                        Replace("GameObjName", Quote(GameObjName)).
                                            Replace("EventName", Quote(eventName)).
                                            Replace("CallbackName", Quote(callback)));
        }
        public static void Api(string methodName, string Params, string callback)
        {
			// Only GameObjName is replaced inside the parenthesized VKAPI definition. The other
			// three Replace calls bind to the call literal, whose placeholders become quoted
			// arguments. Params uses ';' between pairs and ':' between key and value, and pieces
			// after the first ':' are joined back, so 'q:a:b;count:5' becomes {q: 'a:b', count:
			// '5'}, with every value a string. A truthy data.response is sent as <response> XML
			// with nested children; otherwise data.error is sent as <error> with nested objects
			// left out.
			string script = ("function VKAPI(MethodName, Params, Callback)" +
										 "{" +
										 "var Pars = new Object();" +
                                         "var KVPairs = new Array();" +
                                         "KVPairs = Params.split(';');"+
	                                     "for (var i = 0; i < KVPairs.length; i++)" +
	                                     "{" +
	                                         "var KVArr = new Array();" +
	                                         "KVArr = KVPairs[i].split(':');" +
	                                         "Pars[KVArr[0]] = KVArr[1];" +
	                                         "for (var q = 2; q < KVArr.length; q++)" +
	                                         "Pars[KVArr[0]] += ':' + KVArr[q];" +
	                                     "}" +
	                                     "VK.api(MethodName, Pars, function(data) " +
	                                     "{" +
	                                     "if (data.response)" +
	                                     "var resp = data.response.toXml('response', true);" +
	                                     "else " +
	                                     "var resp = data.error.toXml('error', false);" +
	                                     "unity.SendMessage(GameObjName, Callback, resp);" +
                                         "});" +
                                     "}").Replace("GameObjName", Quote(GameObjName)) +
                                                    "VKAPI(MethodName, Params, Callback);".
                                                        Replace("MethodName", Quote(methodName)).
                                                        Replace("Params", Quote(Params)).
                                                        Replace("Callback", Quote(callback)) + ObjToXml();
			// The script runs as one unit: the VKAPI definition, then its call, then the toXml
			// helpers that the response handler relies on.
			Application.ExternalEval(script);
        }
        public static void GetParams(string callback)
		{
			// Reads the page's query string, splits it on '&' and '=', and sends one 'key=value'
			// message per pair, so '?a=1&b=2' sends 'a=1' and 'b=2'. Only the text before any
			// second '=' is kept as the value, nothing is URL-decoded, and a pair without '='
			// sends 'key=undefined'. The 'toXml' key is skipped because, once ObjToXml's code has
			// run, Object.prototype.toXml is enumerable and for-in over param would list it.
			Application.ExternalEval(("var tmp = new Array();" +
                                            "var tmp2 = new Array();" +
                                            "var param = new Array();" +
                                            "var get = location.search;" +
                                            "if (get != '')" +
                                                "{" +
                                                    "tmp = (get.substr(1)).split('&');" +
                                                    "for (var i = 0; i < tmp.length; i++) " +
                                                    "{" +
                                                        "tmp2 = tmp[i].split('=');" +
                                                        "param[tmp2[0]] = tmp2[1];" +
                                                    "}" +
                                                "}" +
                                                "for (i2 in param)" +
                                                "{" +
                                                    "if (i2 == 'toXml') continue;" +
                                                    "unity.SendMessage(GameObjName, Callback, i2 + '=' + param[i2]);" +
                                                "}").Replace("GameObjName", Quote(GameObjName)).
                                                    Replace("Callback", Quote(callback)) + ObjToXml());
		}
		
		/// <summary>
		/// Returns only definitions, so callers have to concatenate the text into a script. In
		/// String.prototype.toXml, '&amp;' is replaced first so the entities added by the later
		/// replacements are not escaped again.
		/// </summary>
		public static string ObjToXml()
        {
            // Adds toXml to all objects and strings. Own properties not starting with '_' become
            // attributes, nested objects become child elements only when nesting is true, and
            // functions and undefined are dropped. The tag defaults to _tagName, then 'object'.
            // Strings are escaped and fall through to default. Because se starts with '', each
            // child is preceded by CR LF. Example: {id: 5, name: 'a<b'}.toXml('response', true)
            // gives <response id="5" name="a&lt;b"/>.
            return "Object.prototype.toXml = function(t, nesting)" +
                                            "{" +
                                                "var sa = new Array(''), se = new Array('');" +
                                                "if (!t)" +
                                                    "t = this._tagName || 'object';" +
                                                    "for (var i in this)" +
                                                    "{" +
                                                        "if (this.hasOwnProperty(i) && i.charAt(0) != '_')" +
                                                        "{" +
                                                            "var v = this[i];" +
                                                            "switch (typeof v)" +
                                                            "{" +
                                                                "case 'undefined':" +
                                                                "case 'function':" +
                                                                "case 'unknown': break;" +
                                                                "case 'object': if (v != null && nesting) { se.push(v.toXml(i, true)); } break; " +
                                                                "case 'string': v = v.toXml();" +
                                                                "default: sa.push(' ' + i + '=\"' + v + '\"');" +
                                                            "}" +
                                                        "}" +
                                                    "}" +
                                                "var s = se.join('\\r\\n');" +
                                                "return '<' + t + sa.join('') +" +
                                                "((s != '') ? '>' + s + '\\r\\n' + '</' + t + '>' : '/>');" +
											"};" +
											"String.prototype.toXml = function() " +
											"{" +
												"return this.replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/\\'/g, '&apos;').replace(/\"/g, '&quot;');" +
											"};";

        }

        private static string Quote(string value)
        {
            // Builds a single-quoted JavaScript literal for the templates; null becomes the empty
            // literal ''.
            if (value == null)
                return "''";
            // Backslashes are doubled before quotes and line breaks are escaped, so the
            // backslashes added afterward are not doubled again. For example, it's becomes
            // 'it\'s', and a line feed becomes \n inside the literal.
            return "'" + value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n") + "'";
        }
    }
}
