/// <summary>
/// One playable hero: the grade it starts at, the highest grade it reaches, and its skills in the
/// order they unlock.
/// </summary>
[System.Serializable]
public class CharacterDefinition
{
	/// <summary>
	/// A skill unlocks at a grade; its value grows with the hero's level and grade.
	/// </summary>
	[System.Serializable]
	public class Skill
	{
		/// <summary>
		/// The effect text is the localisation key "Chars.Skill." + effectId.
		/// </summary>
		public string effectId;
		public string introduceId;
		public string spriteName;
		public int unlockGrade;
		public float baseValue;
		public float levelValue;
		public float gradeValue;

		public bool IsLocked(int grade)
		{
			return grade < unlockGrade;
		}

		/// <summary>
		/// Each level and each grade above the first adds its step, e.g. 5 + 0.5 a level + 2 a grade
		/// gives 9.5 at level 6, grade 2.
		/// </summary>
		public float GetValue(int level, int grade)
		{
			return baseValue + levelValue * (level - 1) + gradeValue * (grade - 1);
		}
	}

	public int id;
	public int initialGrade;
	public int maxGrade;
	public Skill[] skills;
}
