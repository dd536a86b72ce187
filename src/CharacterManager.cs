/*
 * Holds the owned characters as a list of value-type records with id, level and grade, searched
 * linearly by id. Additions start at level 1 with the definition's initial grade. Raising level or
 * grade writes the changed copy back into the list and can send id, level and grade to the server.
 * SetCharacterData loads values directly, replacing or appending without any request.
 */
using System.Collections.Generic;
using Weldarix.JSON;

public class CharacterManager
{
  public struct CharacterData
  {
    public int charId;
    /// <summary>
    /// Level and grade live in wrapper fields, and the properties convert them to and from int.
    /// </summary>
    ObfuscatedInteger charLevel;
    ObfuscatedInteger charGrade;

    public int Level
    {
      get { return charLevel; }
      set { charLevel = value; }
    }
    public int Grade
    {
      get { return charGrade; }
      set { charGrade = value; }
    }
  }

  private readonly List<CharacterData> characters = new List<CharacterData>();
  public CharacterManager()
  {
  }

  public bool HasCharacter(int id)
  {
    foreach (CharacterData data in characters)
    {
      if (id == data.charId)
      {
        return true;
      }
    }

    return false;
  }

  public IEnumerable<CharacterData> GetOwnedCharaters()
  {
    return characters;
  }

  public int GetOwnedCharactersCount()
  {
    return characters.Count;
  }

  public int GetCharacterLevel(int charId)
  {
    foreach (CharacterData data in characters)
    {
      if (data.charId == charId)
      {
        return data.Level;
      }
    }

    // Unowned characters report 0 for level, and likewise for grade below.
    return 0;
  }

  public int GetCharacterGrade(int charId)
  {
    foreach (CharacterData data in characters)
    {
      if (data.charId == charId)
      {
        return data.Grade;
      }
    }

    return 0;
  }

  public void AddCharacter(int id, bool immediatePersistent = true)
  {
    if (HasCharacter(id))
    {
      return;
    }

    CharacterDefinition characterDef = CharacterDefinitions.GetCharacterDefinition(id);
    // An id without a definition is ignored, so no character is added.
    if (characterDef == null)
    {
      return;
    }

    CharacterData data = new CharacterData();
    data.charId = id;
    data.Level = 1;
    data.Grade = characterDef.initialGrade;
    characters.Add(data);
  }

  public void AddCharacter(CharacterDefinition def, bool immediatePersistent = true)
  {
    if (def == null)
    {
      return;
    }

    if (HasCharacter(def.id))
    {
      return;
    }

    CharacterData data = new CharacterData();
    data.charId = def.id;
    data.Level = 1;
    data.Grade = def.initialGrade;
    characters.Add(data);
  }

  public void UplevelCharacter(int charId, int count, bool immediatePersistent = true)
  {
    int idx = GetCharacterArrayIndex(charId);
    // GetCharacterArrayIndex returns Count for an unowned id, so this check separates found from
    // missing.
    if (idx < characters.Count)
    {
      // CharacterData is a struct, so the copy is changed here and must be stored back, or the
      // list keeps the old level.
      CharacterData data = characters[idx];
      data.Level += count;
      characters[idx] = data;
      
      // The event carries the new level: level 4 raised by 2 sends 6.
      Singleton<EventController>.Instance.EventOccurred(GameEvent.CharacterLevelUp, data.Level);
      Persist(data, immediatePersistent);
    }
    else
    {
      DebugUtil.Warn("do not have character [" + charId + "]");
    }
  }

  public void UpgradeCharacter(int charId, bool immediatePersistent = true)
  {
    int idx = GetCharacterArrayIndex(charId);
    if (idx < characters.Count)
    {
      CharacterData data = characters[idx];
      data.Grade++;
      characters[idx] = data;
      Persist(data, immediatePersistent);
    }
    else
    {
      DebugUtil.Warn("do not have character [" + charId + "]");
    }
  }

  /// <summary>
  /// Sends the character's level and grade to the server, which answers them at the next login.
  /// </summary>
  private void Persist(CharacterData data, bool immediatePersistent)
  {
    // With immediatePersistent false nothing is sent and the change stays local.
    if (immediatePersistent)
    {
      Singleton<GameController>.Instance.ServerHandler.DoRequest(new GenericRequest("character/set", new List<Pair<string, JSONValue>>
      {
        Pair.Of("id", (JSONValue)data.charId),
        Pair.Of("level", (JSONValue)data.Level),
        Pair.Of("grade", (JSONValue)data.Grade),
      }), json => NetworkRequestHandler.CheckResponse(json, true), true);
    }
  }

  public void ClearAllCharacters()
  {
    characters.Clear();
  }

  public IEnumerable<CharacterData> GetAllCharacters()
  {
    return characters;
  }

  private int GetCharacterArrayIndex(int charId)
  {
    // Counts the entries before the first match; if none matches, the loop runs out and the result
    // equals characters.Count.
    int idx = 0;
    foreach (CharacterData data in characters)
    {
      if (data.charId == charId)
      {
        break;
      }

      ++idx;
    }

    return idx;
  }

  public void SetCharacterData(int charId, int level, int grade)
  {
    // Zero or negative values are rejected with an error log and leave the list unchanged.
    if (level <= 0 || grade <= 0)
    {
      DebugUtil.Error("invalid arguments : level [" + level + "] grade [" + grade + "]");
      return;
    }

    CharacterData newData = new CharacterData();
    newData.charId = charId;
    newData.Level = level;
    newData.Grade = grade;

    int idx = GetCharacterArrayIndex(charId);

    if (idx < characters.Count)
    {
      characters[idx] = newData;
    }
    else
    {
      characters.Add(newData);
    }
  }
}
