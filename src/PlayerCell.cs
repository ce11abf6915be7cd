/*
 * Holds a player's ids, first and last name, sprite and level, which the constructor sets once and
 * which can't be set from outside the class.
 */
using UnityEngine;

public class PlayerCell {

  /// <summary>
  /// Arguments are stored as given, with no checks for null or range.
  /// </summary>
  public PlayerCell(string nanoId, string fbId, string firstName, string lastName, Sprite fbImage, int level) {
    NanoId = nanoId;
    FbId = fbId;
    FirstName = firstName;
    LastName = lastName;
    FbImage = fbImage;
    Level = level;
  }

  public string NanoId { get; private set; }
  public string FbId { get; private set; }
  public string FirstName { get; private set; }
  public string LastName { get; private set; }
  public Sprite FbImage { get; private set; }
  public int Level { get; private set; }
}
