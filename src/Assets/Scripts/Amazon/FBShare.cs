/*
 * Opens Facebook's feed dialog through Application.OpenURL so the player can post a link; each
 * text argument is URL-escaped, but appId is appended as given.
 */
using UnityEngine;

public class FBShare
{
	public FBShare() 
	{
	}
	
	public static void share(string link, string pictureLink, string name, string caption, string description, string redirectUri, string appId)
	{  
		string url = "http://www.facebook.com/dialog/feed?app_id=" + appId
						+ "&link="       + WWW.EscapeURL(link) 
						+ "&picture="    + WWW.EscapeURL(pictureLink) 
						+ "&name="       + WWW.EscapeURL(name)
						+ "&caption="    + WWW.EscapeURL(caption)
						+ "&description="+ WWW.EscapeURL(description)
						+ "&redirect_uri=" + WWW.EscapeURL(redirectUri);

		Application.OpenURL(url);
	}
}
