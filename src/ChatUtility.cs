/*
 * Builds and parses delimited message strings of the form msgid;props;arg1;arg2…, where props is
 * key:value pairs joined by '|'. JoinToMsg and GetProperties(NameValueCollection) encode; SplitMsg
 * and GetProperties(string) decode. Each key, value and argument passes through
 * PropEncode/PropDecode, which turn the separator characters into '^'-escapes. A static flag read
 * from configuration picks the full or the four-character escape table for both directions.
 * TestSplitJoinToMsg round-trips random data through all of these and throws on any mismatch.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Configuration;

namespace LiveSupport
{	
  public class ChatUtility
  {
    /// <summary>
    /// Shared empty result that SplitMsg hands out when a message has no argument fields.
    /// </summary>
    private static string[] zerostringarray = new string[0];

    /// <summary>
    /// The new scheme escapes these characters; '^' becomes "^0" and the others become "^1" to "^a"
    /// in this order.
    /// </summary>
    private static char[] escapedchars = new char[]{'^', ';', ':', '|',
		'<', '>', '#', '/', '%', '?', '!'};

    /// <summary>
    /// True only when the UseOldEncode app setting is exactly "True". Encoding and decoding must
    /// agree on it: under the old table, "^4" to "^a" are not decoded.
    /// </summary>
    private static bool useoldencode = "True".Equals(
		ConfigurationManager.AppSettings["UseOldEncode"]
		);

    private static char[] escapedchars_old = new char[] {'^', ';', ':', '|'};

    /// <summary>
    /// With no args the result is msgid or msgid;props. With args the props slot is always written,
    /// even when empty, so the arguments always start at the third field.
    /// </summary>
    public static string JoinToMsg(string msgid,
				NameValueCollection nvc,
				params string[] args)
    {
	string strprops = null;
	if (nvc != null)
	{
	  if (nvc.Count != 0)
	  {
	    strprops = ChatUtility.GetProperties(nvc);
	  }
	}

	if (args == null || args.Length == 0)
	{
	  if (strprops == null) return msgid;
	  return msgid + ";" + strprops;
	}

	StringBuilder buf = new StringBuilder();

	buf.Append(msgid);
	buf.Append(';');
	// Appending a null props string adds nothing, which leaves the empty field, e.g. "7;;a;b".
	buf.Append(strprops);
		
	for (int i = 0; i < args.Length; i++)
	{
	  buf.Append(';');
	  string val = args[i];
	  // Null and empty arguments both become empty fields, so splitting gives back "" for them.
	  if (val != null)
	  {
	    if (val.Length != 0)
	    {
	      val = PropEncode(val);
	      buf.Append(val);
	    }
	  }
	}

	return buf.ToString();
    }

    /// <summary>
    /// Reverses JoinToMsg. nvc is null when the props field is missing or empty, and args is the
    /// shared empty array when there is no second ';'.
    /// </summary>
    public static void SplitMsg(string msg,
				out string msgid,
				out NameValueCollection nvc,
				out string[] args)
    {
	nvc = null;
	args = zerostringarray;

	int ipos = msg.IndexOf(';');
	if (ipos == -1)
	{
	  msgid = msg;
	  return;
	}

	msgid = msg.Substring(0, ipos);
	msg = msg.Substring(ipos + 1);

	ipos = msg.IndexOf(';');

	// A message like "7;k:v" carries props but no arguments.
	if (ipos == -1)
	{
	  nvc = ChatUtility.GetProperties(msg);
	  return;
	}

	nvc = ChatUtility.GetProperties(msg.Substring(0, ipos));
	
	// Split keeps empty tokens, so "7;;a;" gives args {"a", ""}.
	string[] tokens = msg.Substring(ipos + 1).Split(';');

	for (int i = 0; i < tokens.Length; i++)
	{
	  string pval = tokens[i];
	  if (pval.IndexOf('^') != -1)
	  {
	    pval = PropDecode(pval);
	    tokens[i] = pval;
	  }
	}

	args = tokens;
    }


    private static string PropEncode_old(string str)
    {
	if (str.IndexOfAny(escapedchars_old) != -1)
	{
	  str = str.Replace("^", "^0");
	  str = str.Replace(";", "^1");
	  str = str.Replace(":", "^2");
	  str = str.Replace("|", "^3");
	}
	return str;
    }
    private static string PropDecode_old(string str)
    {
	if (str.IndexOf('^') != -1)
	{
	  str = str.Replace("^3", "|");
	  str = str.Replace("^2", ":");
	  str = str.Replace("^1", ";");
	  str = str.Replace("^0", "^");
	}
	return str;
    }

    private static string PropEncode(string str)
    {
	if (useoldencode)
	{
	  return PropEncode_old(str);
	}
	// The scan skips the replacements when no escapable character is present.
	if (str.IndexOfAny(escapedchars) != -1)
	{
	  // '^' must be escaped first; otherwise the carets added by later replacements would
	  // themselves become "^0".
	  str = str.Replace("^", "^0");
	  str = str.Replace(";", "^1");
	  str = str.Replace(":", "^2");
	  str = str.Replace("|", "^3");

	  str = str.Replace("<", "^4");
	  str = str.Replace(">", "^5");
	  str = str.Replace("#", "^6");
	  str = str.Replace("/", "^7");
	  str = str.Replace("%", "^8");
	  str = str.Replace("?", "^9");
	  str = str.Replace("!", "^a");
	}
	return str;
    }
    private static string PropDecode(string str)
    {
	if (useoldencode)
	{
	  return PropDecode_old(str);
	}
	// "^0" is decoded last. If it came first, an encoded "^1" (stored as "^01") would turn into
	// "^1" and then into ";".
	if (str.IndexOf('^') != -1)
	{
	  str = str.Replace("^a", "!");
	  str = str.Replace("^9", "?");
	  str = str.Replace("^8", "%");
	  str = str.Replace("^7", "/");
	  str = str.Replace("^6", "#");
	  str = str.Replace("^5", ">");
	  str = str.Replace("^4", "<");
	  str = str.Replace("^3", "|");
	  str = str.Replace("^2", ":");
	  str = str.Replace("^1", ";");
	  str = str.Replace("^0", "^");
	}
	return str;
    }

    /// <summary>
    /// Entries with a null value are skipped. Returns null when nothing was written, so callers can
    /// tell that no properties exist.
    /// </summary>
    public static string GetProperties(NameValueCollection props)
    {
	StringBuilder buf = new StringBuilder();
	string key, val;
	foreach (string okey in props.Keys)
	{
	  key = okey;

	  val = props[key];
	  if (val != null)
	  {
	    if (buf.Length != 0) buf.Append("|");
			
	    key = PropEncode(key);
	    val = PropEncode(val);

	    buf.Append(key).Append(":").Append(val);
	  }
	}
	if (buf.Length == 0) return null;
	return buf.ToString();
    }

    public static NameValueCollection GetProperties(string str)
    {
	if (str == null) return null;
	if (str.Length == 0) return null;
	NameValueCollection list = new NameValueCollection();

	// Each pair is split on ':' into name and value. The encoding guarantees that neither part
	// contains a raw ':' or '|'.
	foreach (string pair in str.Split('|'))
	{
	  string[] val = pair.Split(':');
	  string name = PropDecode(val[0]);
	  string pv = PropDecode(val[1]);
	  list.Add(name, pv);
	}

	return list;
    }

    /// <summary>
    /// Length is minlen plus 0 to 9. A negative minlen can yield null or "", which exercises the
    /// null and empty cases, e.g. minlen -5 gives lengths from -5 to 4.
    /// </summary>
    static string MakeRandomString(string chars,
				System.Random r, int minlen)
    {
	int len = r.Next(10) + minlen;
	if (len < 0) 
	{
	  return null;
	}
	if (len == 0) 
	{
	  return "";
	}
	char[] buf = new char[len];
	for (int i = 0; i < len; i++)
	{
	  buf[i] = chars[r.Next(chars.Length - 1)];
	}
	return new string(buf);
    }

    /// <summary>
    /// Self-check: encode/decode a long random string, round-trip a property set, then join, split
    /// and rejoin a message. Null inputs may come back as "".
    /// </summary>
    public static void TestSplitJoinToMsg()
    {
	string chars = "\r\n\t" +
		" ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz"+
		"1234567890`-=\\[];',./" +
		"~!@#$%^&*()_+|{}:\"<>?";

	System.Random r = new System.Random(Guid.NewGuid().GetHashCode());

	string name = MakeRandomString(chars, r, 1000);

	string enc = PropEncode(name);

	string re = PropDecode(enc);
	if (name != re)
	{
	  throw new Exception("error on encode. " + name + " ======== " + re);
	}

	string msgid = "" + r.Next();

	// r.Next(15)-5 ranges from -5 to 9; a negative value leaves nvc null, covering the
	// no-properties path.
	int nvc_shuffle = r.Next(15) - 5;	
	NameValueCollection nvc = null;
	if (nvc_shuffle >= 0)
	{
	  nvc = new NameValueCollection();
	  for (int i = 0; i < nvc_shuffle; i++)
	  {
	    string key = MakeRandomString(chars, r, 5);
	    string val = MakeRandomString(chars, r, -5);
	    nvc.Add(key, val);
	  }
	}
	int tokens_shuffle = r.Next(15) - 5;
	string[] strs = null;
	if (tokens_shuffle >= 0)
	{
	  strs = new string[tokens_shuffle];
	  for (int i = 0; i < tokens_shuffle; i++)
	  {
	    strs[i] = MakeRandomString(chars, r, -5);
	  }
	}

	if (nvc != null)
	{
	  string strnvc = GetProperties(nvc);
	  if (strnvc != null)
	  {
	    NameValueCollection rn = GetProperties(strnvc);
	    string strre = GetProperties(rn);
	    if (strnvc != strre)
	    {
	      throw new Exception("error on props. " + strnvc +
					" ======== " + strre);
	    }
	  }
	}

	string str = ChatUtility.JoinToMsg(msgid, nvc, strs);
	string remsgid;
	NameValueCollection renvc;
	string[] restrs;

	ChatUtility.SplitMsg(str, out remsgid, out renvc, out restrs);

	string restr = ChatUtility.JoinToMsg(remsgid, renvc, restrs);
	if (str != restr)
	{
	  throw new Exception("error on join. " + str + " ======== " + restr);
	}
	if (msgid != remsgid)
	{
	  throw new Exception("error on msgid. " + msgid + " ======== " +
				remsgid);
	}
	// Keys with null values are dropped on join, so a missing renvc is accepted only when every
	// original value was null.
	if (nvc != null)
	{
	  if (renvc == null)
	  {
	    foreach (string key in nvc.Keys)
	    {
	      if (nvc[key] != null)
	      {
		throw new Exception("error on nvc.");
	      }
	    }
	  }
	  else
	  {
	    foreach (string key in nvc.Keys)
	    {
	      if (nvc[key] != renvc[key])
	      {
		if (nvc[key] != null)
		{
		  throw new Exception("error on nvc.");
		}
		else if (renvc[key] != "")
		{
		  throw new Exception("error on nvc.");
		}
	      }
	    }
	  }
	}
	else if (renvc != null)
	{
	  throw new Exception("error on nvc.");
	}
	if (strs != null)
	{
	  if (restrs == null)
	  {
	    throw new Exception("error on args");
	  }
	  if (strs.Length != restrs.Length)
	  {
	    throw new Exception("error on args");
	  }
	  // A null argument comes back as "", so that pairing is not treated as a mismatch.
	  for (int i = 0; i < strs.Length; i++)
	  {
	    if (strs[i] != restrs[i])
	    {
	      if (strs[i] != null)
	      {
		throw new Exception("error on args");
	      }
	      else if (restrs[i] != "")
	      {
		throw new Exception("error on args");
	      }
	    }
	  }
	}
	else if (restrs != null)
	{
	  if (restrs.Length != 0)
	  {
	    throw new Exception("error on args " + restrs.Length);
	  }
	}
    }
  }
}
