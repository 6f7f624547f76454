/*
 * Plain data holder for a Facebook user's id, names and loaded profile picture.
 */
using UnityEngine;

public class FacebookUser
{
	public FacebookUser() { }

	public string ID { get; set; }
	public string FirstName { get; set; }
	public string LastName { get; set; }
	public Sprite ProfilePicture { get; set; }
}
