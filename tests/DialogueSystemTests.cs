/*
 * Runs small scripts through DialogueSystem. The constructor parses the text, SetActiveBlock picks
 * a block and language, and each Talk call returns the next line, a menu, or null at the block's
 * end. Say flattens each result to one string, so conversations, picked branches, aliases and
 * variables are compared step by step.
 */
using System;
using Garleria;
using Xunit;

// Rules of the dialogue script format documented at the top of src/Garleria/DialogueSystem.cs.
public class DialogueSystemTests
{
    /// <summary>
    /// Two English blocks and a FR section that redefines only Intro, so Other has no French
    /// version.
    /// </summary>
    const string Story = @"// greetings
#Intro
{
    Bob: Hello
    // a comment between lines
    Ann: Hi Bob
}
#Other
{
    Bob: Elsewhere
}
[FR]
#Intro
{
    Bob: Bonjour
}";

    /// <summary>
    /// The first and third choices have bodies and the second has none; Bye follows the whole menu.
    /// </summary>
    const string Menu = @"#Tea
{
    Bob:
        - Yes
        {
            Bob: Here you go
        }
        - No
        - Maybe
        {
            Bob: Think fast
        }
    Bob: Bye
}";

    static DialogueSystem Open(string script, string block, string lang = "EN")
    {
        var d = new DialogueSystem(script);
        d.SetActiveBlock(block, lang);
        return d;
    }

    // "Subject: sentence", or "Subject: [choice|choice]" for a menu, or null at the end of the block.
    static string Say(DialogueSystem d, int pick = 0)
    {
        var l = d.Talk(pick);
        return l == null ? null : l.subject + ": " + (l.sentence ?? "[" + string.Join("|", l.choices) + "]");
    }

    [Fact]
    public void Block_PlaysItsOwnLinesInOrder_SkippingComments_ThenEnds()
    {
        var d = Open(Story, "Intro");
        Assert.Equal("Bob: Hello", Say(d));
        Assert.Equal("Ann: Hi Bob", Say(d));
        Assert.Null(Say(d));
        d.SetActiveBlock("Other", "EN");
        Assert.Equal("Bob: Elsewhere", Say(d));
        Assert.Null(Say(d));
    }

    [Fact]
    public void Language_MarkedBlockWins_MissingOneFallsBackToEN_NeitherThrows()
    {
        Assert.Equal("Bob: Bonjour", Say(Open(Story, "Intro", "FR")));
        Assert.Equal("Bob: Hello", Say(Open(Story, "Intro", "EN")));
        Assert.Equal("Bob: Elsewhere", Say(Open(Story, "Other", "FR")));
        Assert.Contains("not found", Assert.Throws<Exception>(() => Open(Story, "Missing", "FR")).Message);
    }

    /// <summary>
    /// Picks count from 1, and 0 falls back to the first choice, so 2 is No.
    /// </summary>
    [Theory]
    [InlineData(0, "Bob: Here you go")]   // no pick: the first choice
    [InlineData(3, "Bob: Think fast")]    // the third entry's body
    [InlineData(2, null)]                 // a choice without a body goes straight on
    public void Menu_ShowsChoices_ThenPlaysThePickedBranch_ThenTheRest(int pick, string branch)
    {
        var d = Open(Menu, "Tea");
        Assert.Equal("Bob: [Yes|No|Maybe]", Say(d));
        if (branch != null)
            Assert.Equal(branch, Say(d, pick));
        Assert.Equal("Bob: Bye", Say(d, pick));
        Assert.Null(Say(d));
    }

    [Fact]
    public void Menu_ASentenceBesideItLeavesTheChoices_ALastAliasBodyLeavesTheLinesAfterTheMenu()
    {
        var d = Open("#Wave\n{\n  Ann: waves\n}\n#Ask\n{\n  Bob: Tea?\n    - Yes\n    - No\n      @Wave\n  Bob: Bye\n}", "Ask");
        // The line's own sentence, Tea?, is not returned; only the choices are.
        Assert.Equal("Bob: [Yes|No]", Say(d));
        Assert.Equal("Bob: Bye", Say(d, 1));
        d.Rewind();
        Say(d);
        // Pick 2 is No, whose body is the Wave alias: its line comes first, then the line after
        // the menu.
        Assert.Equal("Ann: waves", Say(d, 2));
        Assert.Equal("Bob: Bye", Say(d));
        Assert.Null(Say(d));
    }

    [Fact]
    public void Position_KeptOnSameBlock_RestartedByRewind_AndCachedScriptStartsFresh()
    {
        var d = Open(Menu, "Tea");
        Say(d);
        d.SetActiveBlock("Tea", "EN");   // the game calls this before every line
        Assert.Equal("Bob: Here you go", Say(d, 1));
        d.Rewind();
        Assert.Equal("Bob: [Yes|No|Maybe]", Say(d));
        var again = Open(Menu, "Tea");   // same text: blocks come from the cache
        // The new instance starts at the block's first line, so the first instance's position does
        // not carry over.
        Assert.Equal("Bob: [Yes|No|Maybe]", Say(again));
        Assert.Equal("Bob: Here you go", Say(again, 1));
    }

    [Fact]
    public void Alias_ExpandsInPlace_EachTimeItIsUsed()
    {
        var d = Open("#Wave\n{\n  Ann: waves\n}\n#Visit\n{\n  @Wave\n  Bob: Hi\n  @Wave\n}", "Visit");
        Assert.Equal("Ann: waves", Say(d));
        Assert.Equal("Bob: Hi", Say(d));
        Assert.Equal("Ann: waves", Say(d));
        Assert.Null(Say(d));
    }

    [Fact]
    public void Variables_AssignedWhenReached_SubstitutedInSentences_EndReadBack()
    {
        var d = Open("#Vars\n{\n  Bob: I am $who\n  $who = Ann\n  Bob: Now $who, not $nobody\n  $end = Tea\n}", "Vars");
        // Set before the first line, so $who reads Zed until the assignment line is reached.
        d.SetVariable("who", "Zed");
        Assert.Equal("Bob: I am Zed", Say(d));
        // $end is not yet assigned, and reading it back gives default.
        Assert.Equal("default", d.GetVariable("end"));
        // An undefined variable inside a sentence is written as a missing-key marker holding its
        // name.
        Assert.Equal("Bob: Now Ann, not >>MISSING KEY nobody<<", Say(d));
        Assert.Null(Say(d));
        Assert.Equal("Tea", d.GetVariable("end"));
    }

    [Theory]
    [InlineData("#A\n{\n  Bob Hi\n}", "unexpected ident, line 3")]
    [InlineData("#A\n  Bob: Hi\n}", "Expected leftCurl got ident, line 2")]
    [InlineData("#A\n{\n  Bob: Hi\n", "Expected rightCurl got EOI")]
    [InlineData("}", "Expecting start of statement got rightCurl")]
    [InlineData("/ not a comment\n#A\n{\n  Bob: Hi\n}", "Unexpected token")]
    public void MalformedScript_ThrowsWithWhatAndWhere(string script, string message)
    {
        Assert.Contains(message, Assert.Throws<Exception>(() => new DialogueSystem(script)).Message);
    }
}
