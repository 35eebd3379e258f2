/*
 * Value record holding the text, link and picture fields of a share feed post.
 */
using UnityEngine;

public struct JalnovexFacebookFeedAPI
{
	public string url;
	public string header;
	public string caption;
	public string description;
	public string picture;
}
