using System.Collections.Generic;
using System.Text.RegularExpressions;

// 금지어 필터: Tables/DenyWord (한 줄에 한 단어) 의 단어를 같은 길이의 '*' 로 바꾼다. 대소문자 구분 없음.
public class DenyWord
{
	static DenyWord s_Instance = null;
	public static DenyWord Instance
	{
		get
		{
			if(s_Instance == null)
				s_Instance = new DenyWord();

			return s_Instance;
		}
	}

	List<Regex> m_listWord = new List<Regex>();

	DenyWord()
	{
		string text = devpotLib.MgrTable.ReadTextAsset("Tables/DenyWord");
		foreach(string line in text.Split('\n'))
		{
			string word = line.Trim();
			if(word.Length > 0)
				m_listWord.Add(new Regex(Regex.Escape(word), RegexOptions.IgnoreCase));
		}
	}

	public string CheckString(string text)
	{
		foreach(Regex word in m_listWord)
			text = word.Replace(text, match => new string('*', match.Length));

		return text;
	}
}
