using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Fills a Story from its tweeFile, as the editor's import step would. Each ":: Title [tags]"
/// starts a passage. In its body, every macro and link is a node of its own and splits the text
/// around it; each remaining piece of a line that is not blank becomes a LineNode. The macros are
/// set, if, elseif (or else if), else, endif, display "Title" (or 'Title'), choice [[link]] (once
/// one is taken, its passage's choices are hidden) and actions [[link]] [[link]] (each hidden
/// once taken).
/// </summary>
public static class TweeImporter
{
	static readonly Regex Header = new Regex(@"^::([^\[\n]*)(?:\[([^\]\n]*)\])?.*$", RegexOptions.Multiline);
	static readonly Regex LinkToken = new Regex(@"\[\[(.*?)\](?:\[(.*?)\])?\]");
	static readonly Regex Token = new Regex(@"<<(.*?)>>|" + LinkToken + @"|\n");
	static readonly Regex Variable = new Regex(@"\$([A-Za-z_]\w*)");
	static readonly Regex Setter = new Regex(@"^\$([A-Za-z_]\w*)\s*(to|=|\+=|-=|\*=|/=)\s*(.*)$");
	static readonly Regex ConditionToken = new Regex("\"[^\"]*\"|==|!=|>=|<=|>|<|[^\\s\"=!<>]+");

	static readonly Dictionary<string, ComparisonOperator> Comparisons = new Dictionary<string, ComparisonOperator>
	{
		{ "is", ComparisonOperator.Equal }, { "eq", ComparisonOperator.Equal }, { "==", ComparisonOperator.Equal },
		{ "neq", ComparisonOperator.NotEqual }, { "!=", ComparisonOperator.NotEqual },
		{ "gt", ComparisonOperator.GreaterThan }, { ">", ComparisonOperator.GreaterThan },
		{ "gte", ComparisonOperator.GreatherThanOrEqual }, { ">=", ComparisonOperator.GreatherThanOrEqual },
		{ "lt", ComparisonOperator.LessThan }, { "<", ComparisonOperator.LessThan },
		{ "lte", ComparisonOperator.LessThanOrEqual }, { "<=", ComparisonOperator.LessThanOrEqual }
	};

	static readonly Dictionary<string, SetterOperator> SetterOperators = new Dictionary<string, SetterOperator>
	{
		{ "to", SetterOperator.Equal }, { "=", SetterOperator.Equal }, { "+=", SetterOperator.PlusEquals },
		{ "-=", SetterOperator.MinusEquals }, { "*=", SetterOperator.TimesEquals }, { "/=", SetterOperator.DivideEquals }
	};

	/// <summary>
	/// Adds the passages to those the story already has; text before the first header is skipped.
	/// </summary>
	public static void Import(Story story)
	{
		string text = story.tweeFile.text.Replace("\r\n", "\n");
		MatchCollection headers = Header.Matches(text);

		for (int i = 0; i < headers.Count; i++)
		{
			int start = headers[i].Index + headers[i].Length;
			int end = (i + 1 < headers.Count) ? headers[i + 1].Index : text.Length;

			PassageNode passage = StoryNode.Create<PassageNode>();
			passage.title = headers[i].Groups[1].Value.Trim();
			passage.tags = headers[i].Groups[2].Value.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			passage.body = text.Substring(start, end - start).Trim();
			Fill(story, passage);
			story.AddPassage(passage);
		}
	}

	static void Fill(Story story, PassageNode passage)
	{
		StoryNode target = passage;
		int last = 0;

		foreach (Match token in Token.Matches(passage.body))
		{
			AddLine(target, passage.body.Substring(last, token.Index - last));
			last = token.Index + token.Length;

			if (token.Groups[1].Success)
			{
				target = Macro(story, passage, target, token.Groups[1].Value.Trim());
			}
			else if (token.Groups[2].Success)
			{
				Add(target, Link(token.Groups[2].Value, token.Groups[3].Value));
			}
		}

		AddLine(target, passage.body.Substring(last));

		if (target != passage)
		{
			Debug.LogError("Twee import: <<if>> without <<endif>> in passage '" + passage.title + "'");
		}
	}

	static void Add(StoryNode target, StoryNode node)
	{
		node.parent = target;
		target.children.Add(node);
	}

	/// <summary>
	/// Each $name becomes a VariableExpressionNode, the text around it string constants.
	/// </summary>
	static void AddLine(StoryNode target, string text)
	{
		text = text.Trim();
		if (text.Length == 0) return;

		LineNode line = StoryNode.Create<LineNode>();
		int last = 0;
		foreach (Match name in Variable.Matches(text))
		{
			if (name.Index > last)
			{
				line.expressions.Add(Constant(text.Substring(last, name.Index - last)));
			}
			line.expressions.Add(VariableNamed(name.Groups[1].Value));
			last = name.Index + name.Length;
		}
		if (last < text.Length)
		{
			line.expressions.Add(Constant(text.Substring(last)));
		}
		Add(target, line);
	}

	/// <summary>
	/// Returns the node that takes the nodes that follow: an if or one of its branches opens one,
	/// endif goes back to the if's parent.
	/// </summary>
	static StoryNode Macro(Story story, PassageNode passage, StoryNode target, string macro)
	{
		Match match = Regex.Match(macro, @"^(else\s+if\b|\w+)\s*(.*)$");
		string name = Regex.Replace(match.Groups[1].Value, @"\s", string.Empty);
		string arguments = match.Groups[2].Value.Trim();

		if (name == "set")
		{
			foreach (SetterNode setter in Setters(arguments))
			{
				Add(target, setter);
			}
			return target;
		}
		if (name == "if")
		{
			IfNode ifNode = StoryNode.Create<IfNode>();
			ifNode.condition = Condition(arguments);
			Add(target, ifNode);
			return ifNode;
		}
		if (name == "display")
		{
			DisplayNode display = StoryNode.Create<DisplayNode>();
			display.story = story;
			display.passageTitle = arguments.Trim('"', '\'');
			Add(target, display);
			return target;
		}
		if (name == "choice" || name == "actions")
		{
			// A choice is keyed by its passage's title, an action by its target.
			foreach (Match found in LinkToken.Matches(arguments))
			{
				LinkNode link = Link(found.Groups[1].Value, found.Groups[2].Value);
				link.type = (name == "choice") ? LinkType.Choice : LinkType.Action;
				link.linkID = (name == "choice") ? passage.title : link.toPassage;
				Add(target, link);
			}
			return target;
		}
		if (name != "elseif" && name != "else" && name != "endif")
		{
			Debug.LogWarning("Twee import: unknown macro <<" + macro + ">> in passage '" + passage.title + "'");
			return target;
		}

		// The open if is the target itself, or the if whose branch the target is.
		IfNode openIf = (target as IfNode) ?? (target.parent as IfNode);
		if (openIf == null)
		{
			Debug.LogError("Twee import: <<" + name + ">> without <<if>> in passage '" + passage.title + "'");
			return target;
		}
		if (name == "endif")
		{
			return openIf.parent;
		}

		BranchingNode branch;
		if (name == "elseif")
		{
			ElseIfNode elseIfNode = StoryNode.Create<ElseIfNode>();
			elseIfNode.condition = Condition(arguments);
			openIf.elseIfNodes.Add(elseIfNode);
			branch = elseIfNode;
		}
		else
		{
			openIf.elseNode = StoryNode.Create<ElseNode>();
			branch = openIf.elseNode;
		}
		branch.parent = openIf;
		return branch;
	}

	/// <summary>
	/// [[Target]] or [[Text|Target]], with the setters "$x to 1; $y += 2" of a [[...][...]] link.
	/// </summary>
	static LinkNode Link(string text, string setters)
	{
		LinkNode link = StoryNode.Create<LinkNode>();
		int bar = text.IndexOf('|');
		link.text = ((bar < 0) ? text : text.Substring(0, bar)).Trim();
		link.toPassage = ((bar < 0) ? text : text.Substring(bar + 1)).Trim();
		link.setters = Setters(setters).ToArray();
		return link;
	}

	/// <summary>
	/// Setters separated by ';', each typed by its literal: a number, true or false, or a "string".
	/// </summary>
	static List<SetterNode> Setters(string text)
	{
		List<SetterNode> setters = new List<SetterNode>();
		foreach (string part in text.Split(';'))
		{
			if (part.Trim().Length == 0) continue;

			Match match = Setter.Match(part.Trim());
			ConstantExpressionNode value = match.Success ? Operand(match.Groups[3].Value.Trim()) as ConstantExpressionNode : null;
			if (value == null)
			{
				Debug.LogError("Twee import: cannot read the setter '" + part.Trim() + "'");
				continue;
			}

			SetterNode setter = StoryNode.Create<SetterNode>();
			setter.variableID = match.Groups[1].Value;
			setter.operation = SetterOperators[match.Groups[2].Value];
			setter.type = value.returnType;
			setter.booleanValue = value.booleanValue;
			setter.floatValue = value.floatValue;
			setter.stringValue = value.stringValue;
			setters.Add(setter);
		}
		return setters;
	}

	/// <summary>
	/// Operands, each alone or two with a comparison between, chained to the right with and / or.
	/// </summary>
	static ConditionalNode Condition(string text)
	{
		MatchCollection tokens = ConditionToken.Matches(text);
		ConditionalNode first = null;
		ConditionalNode previous = null;

		for (int i = 0; i < tokens.Count; i++)
		{
			ConditionalNode condition = StoryNode.Create<ConditionalNode>();
			condition.expressionA = Operand(tokens[i].Value);
			if (i + 2 < tokens.Count && Comparisons.ContainsKey(tokens[i + 1].Value))
			{
				condition.comparison = Comparisons[tokens[i + 1].Value];
				condition.expressionB = Operand(tokens[i + 2].Value);
				i += 2;
			}

			if (previous == null) first = condition;
			else previous.chainedCondition = condition;
			previous = condition;

			if (++i < tokens.Count)
			{
				if (tokens[i].Value != "and" && tokens[i].Value != "or")
				{
					Debug.LogError("Twee import: expected and / or, not '" + tokens[i].Value + "' in '" + text + "'");
					break;
				}
				condition.chainedOperator = (tokens[i].Value == "or") ? LogicalOperator.Or : LogicalOperator.And;
			}
		}
		return first;
	}

	/// <summary>
	/// $name, a number, true / false or a "string"; anything else is logged and gives null.
	/// </summary>
	static ExpressionNode Operand(string text)
	{
		float number;
		if (text.StartsWith("$"))
		{
			return VariableNamed(text.Substring(1));
		}
		if (text.Length > 1 && text.StartsWith("\"") && text.EndsWith("\""))
		{
			return Constant(text.Substring(1, text.Length - 2));
		}

		ConstantExpressionNode constant = StoryNode.Create<ConstantExpressionNode>();
		if (text == "true" || text == "false")
		{
			constant.returnType = VariableType.Boolean;
			constant.booleanValue = (text == "true");
		}
		else if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
		{
			constant.returnType = VariableType.Float;
			constant.floatValue = number;
		}
		else
		{
			Debug.LogError("Twee import: cannot read the value '" + text + "'");
			return null;
		}
		return constant;
	}

	static ConstantExpressionNode Constant(string text)
	{
		ConstantExpressionNode constant = StoryNode.Create<ConstantExpressionNode>();
		constant.returnType = VariableType.String;
		constant.stringValue = text;
		return constant;
	}

	static VariableExpressionNode VariableNamed(string name)
	{
		VariableExpressionNode variable = StoryNode.Create<VariableExpressionNode>();
		variable.variableID = name;
		return variable;
	}
}
