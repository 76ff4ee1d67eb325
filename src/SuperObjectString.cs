/*
 * Fills {key} or {key:format} placeholders with values from a SuperObject, then chains that over a
 * command and its two weapons. Both builders are static and cleared on each call, so calls must
 * not overlap.
 */
using System.Text;
using UnityEngine;

public static class SuperObjectString
{
	static StringBuilder sb = new StringBuilder();
	static StringBuilder sb_word = new StringBuilder();

	public static string GetString(this SuperObject obj, string source)
	{
		bool is_word = false;
		sb.Clear();
		sb_word.Clear();
		for (int i = 0; i < source.Length; i++)
		{
			if (source[i] == '{')
			{
				is_word = true;
				continue;
			}
			else if (source[i] == '}')
			{
				is_word = false;

				var key_str = sb_word.ToString();

				var key_words = key_str.Split(':');

				var key = key_words[0];
				// Keeps only the text between the first and second colon as the format: {dmg:0.0}
				// becomes {0:0.0}.
				var se = key_words.Length > 1 ? "{0:" + key_words[1] + "}" : "{0}";

				sb_word.Clear();
				if (obj.HasValue(key))
				{
					// mul_trigger is shown one higher than its stored value.
					if (key == "mul_trigger")
					{
						sb.Append((obj[key] as SuperValue<float>).value + 1);
					}
					else
					{
						sb.Append(obj[key].GetFormatString(se));
					}
				}
				else
				{
					// Unknown keys are written back with their format, so GetDisplayDes's later
					// passes can still fill them.
					sb.Append('{');
					sb.Append(key_str);
					sb.Append('}');
				}
				continue;
			}

			if (is_word)
			{
				sb_word.Append(source[i]);
			}
			else
			{
				sb.Append(source[i]);
			}
		}

		return sb.ToString();
	}

	public static string GetDisplayDes(this EqCmd cmd)
	{
		string str = cmd.GetString(cmd.sd.display_des);

		str = cmd.weapon_main.GetString(str);
		str = cmd.weapon_smn.GetString(str);

		return str;
	}
}
