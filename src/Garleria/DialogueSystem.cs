using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text.RegularExpressions;

namespace Garleria
{
    public class DialogueSystem
    {
        // The compiler/lexer/parser for the dialogue system which uses a really basic script format.
        //
        // Features:
        //      - Blocks that can be arranged and saved however is desired. The block names must be
        //        unique and can then be accessed following the rules set out below.
        //      - Variables. Can be equated to text.
        //      - Aliases. This allows for expanding or 'expression'. Allows for repeated use of scripts
        //        to be more concise. Same variable can be used within the alias definition as well.
        //      - Subjects command -> Command can be just a sentence or a menu presented to the player
        //        which forces them to choose. Each of these are processed independently to generate
        //        the following output:
        //              string subject;                 // whom is talking?
        //              string sentence;                // what are they saying? Only set if no menu present
        //              List<string> choices;           // a list of strings representing the different menu entries
        //      - Languages. Each block is defined by a language mark which is just an in-place block [language].
        //        There can be as many of these as desired and blocks can be translated as required.
        //        When retrieving any block, the active language is used.
        //        Blocks without a matching language definition will default to the following:
        //              [EN]
        //
        //  All dialogue is initialized by calling Talk() and will return below:
        //
        //  Talk() -> {subject, sentence, choices(if applicable)} -> at end of current block, return NULL
        //
        //
        // Procedure:
        //      Each script is compiled whenever a new DialogueSystem object is created
        //          - The AST and all blocks are created at this point
        //      SetActiveBlock() selects the block to talk through
        //      Talk() : The below procedures are repeatedly called to retrieve next output
        //          - GetSubject()
        //              - Handle Alias and Variable expansion
        //          - In Talk() the subject node is processed, FormatSentence() fills in the
        //            scripted variables and the output is returned
        //
        //
        //  ==================
        // SCRIPT FORMAT:
        //  ==================
        //
        //      #Block-Name
        //      {
        //          Subject: Sentence,              // single sentence dialog
        //          Subject: Sentence
        //          Subject:
        //              - Choice                    // player forced choice
        //                  Subject: Sentence
        //              - Choice
        //                  {
        //                      Subject: Sentence
        //                      Subject: Sentence
        //                  }
        //              @alias
        //      }
        //
        //      #Alias-Name
        //      {
        //          Subject: Sentence
        //      }
        //
        //      @alias
        //      $var = text
        //      [EN]                                // language block
        //      #Block-Name
        //                                          // comments started with //
        //  ==================
        // END SCRIPT FORMAT:
        //  ==================
        //
        // NOTE: Error reporting is very limitited. Use caution when scripting.
        //
        // ==================
        //
        //      A static Hashtable is used to cache ASTs so that upon recreation of the DialogueSystem
        //      object with the same raw dialogue, those ASTs are not reconstructed and can be reused.
        //      Kind of minor performance enhancement. Hashtables use {hash, value} pair.
        //
        //      Token format:       Token(TokenType, Value, Line, Column)
        //      Lexer processes rawDialogue into tokens and uses a string as a working area to
        //      collect data. Parser recursively goes through tokens and builds the AST.

        /////////////////////////////////////////
        // Private Types
        /////////////////////////////////////////
        
        // Set of characters that have their own toke type
        private enum TokenType
        {
            EOI, sentence, ident, semicolon, block, choice, alias,
            leftSqr, rightSqr, leftCurl, rightCurl, equal, comment, variable
        }

        // NodeType blocks make up the Abstract Syntac Tree
        private enum NodeType
        {
            block, subject, sentence, choice, choices, alias, ident, sequence, subjects, assign, domain
        }
        
        // Types used in the dialogue system. They all have a toString type function
        // which handles the per-type print.
        private class Block
        {
            // Container for ast
            public string id;
            public string lang;
            public Node node;
            
            public Block(string i, string l, Node n)
            {
                id = i;
                lang = l;
                node = n;
            }

            public string Print()
            {
                return "#######\n" + id + " [" + lang + "] \n" + node.Print() + "\n#######";
            }
        }

        private class Token
        {
            public TokenType type;
            public string value;  // only for ident, sentence
            public int line;
            public int col;

            public Token(TokenType t, string v, int l, int c)
            {
                type = t;
                value = v;
                line = l;
                col = c;
            }

            public string Print()
            {
                return String.Format("{0}: {1} ({2}, {3})", type, value, line, col);
            }
        }

        private class Node
        {
            // This class creates a nested series of nodes which make up the branching AST
            public NodeType type;
            public Node left;
            public Node right;
            public string value;    // only for leaves, ident, sentence, etc

            public Node(NodeType t, Node l, Node r, string v = null)
            {
                type = t;
                left = l;
                right = r;
                value = v;
            }

            /// <summary>
            /// Walks to the last right link and attaches n there, so a chain can be extended in
            /// place. The head of the chain is returned.
            /// </summary>
            public Node Append(Node n)
            {
                var t = this;
                while (t.right != null)
                {
                    t = t.right;
                }
                t.right = n;
                return this;
            }
            public string Print(int tab = 0)
            {
                string space = new string(' ', tab * 2);
                string output = space + "[" + type + "] " + value;
                if (value == null)
                {
                    output += "\n" + space + "left: " + "\n";
                    if (left == null)
                        output += space + "  null";
                    else
                        output += left.Print(tab + 1);
                    output += "\n" + space + "right: " + "\n";
                    if (right == null)
                        output += space + "  null";
                    else
                        output += right.Print(tab + 1);
                }
                return output;
            }

            /// <summary>
            /// Deep copy, so that consuming a clone never changes the cached block tree.
            /// </summary>
            public Node Clone()
            {
                Node leftClone = null;
                Node rightClone = null;
                if (left != null)
                    leftClone = left.Clone();
                if (right != null)
                    rightClone = right.Clone();
                return new Node(type, leftClone, rightClone, value);
            }
        }

        public class Line
        {
            // Line class for return type of Talk() - DialogueManager processes the line
            public string subject;
            public string sentence;
            public List<String> choices = new List<string>();
        }

        // Cache for blocks
        static Hashtable blocksHashtable = new Hashtable();

        // Start of class DialogueSystem
        string rawDialogue;
        int rawDialogueLength;
        int pos;
        int line;
        int col;
        char currChar;
        string currLang;
        string activeLang;
        string activeBlockID;
        Token tok;
        List<Token> tokens;
        Queue<Token> consumedTokens;
        Node consumedAst;
        List<Block> blocks;
        Dictionary<string, string> variables; // hash tables for stuff
        Dictionary<char, TokenType> symbols;  // contains wht/token type relationship

        public DialogueSystem(string txt)
        {
            // passed a raw string of text to process
            pos = -1;   // First pos is 0
            line = 1;
            currChar = ' ';
            currLang = "EN";
            activeLang = "EN";
            tokens = new List<Token>();
            consumedTokens = new Queue<Token>();
            blocks = new List<Block>();
            variables = new Dictionary<string, string>
            {
                // default value of the 'end' variable
                { "end", "default" }
            };
            symbols = new Dictionary<char, TokenType>  // all the tokens and their key values go here.
            {
                {'#', TokenType.block},
                {':', TokenType.semicolon},
                {'-', TokenType.choice},
                {'=',TokenType.equal },
                {'[', TokenType.leftSqr},
                {']', TokenType.rightSqr},
                {'{', TokenType.leftCurl},
                {'}', TokenType.rightCurl},
                {'$', TokenType.variable},
                {'@', TokenType.alias}
            };
            // The appended newline gives the lexer a final line break, so a trailing sentence or
            // comment ends on '\n' rather than running off the end. The same text always hashes
            // the same, so the cache key includes that newline.
            rawDialogue = txt += "\n";  // includes hard return at end
            int hash = rawDialogue.GetHashCode();
            // The cache is keyed only by the string hash, so two different scripts with colliding
            // hashes would share one block list. Cached instances also skip the lexer, so their
            // token list stays empty.
            if (!blocksHashtable.ContainsKey(hash))
            {
                Lexer();
                Parser();
                blocksHashtable.Add(hash, blocks);   // add {...} pair to cache
            }
            else
            {
                // Cached blocks are shared by every instance built from the same text, so their
                // nodes must never be changed in place. SetActiveBlock and Rewind clone before
                // consuming for this reason.
                blocks = (List<Block>)blocksHashtable[hash];  // fetch from cache
            }
        }

        public bool ActiveBlockExists(string blockID)
        {
            return blocks.Exists(b => b.id == blockID && b.lang == activeLang);
        }

        public void SetActiveBlock(string blockID, string lang)
        {
            // The tree is only reset when the block or language changes. Calling this again with
            // the same pair keeps the current position, while Rewind forces a restart.
            if (blockID != activeBlockID || activeLang != lang)
            {
                activeBlockID = blockID;
                activeLang = lang;
                var block = GetBlock(activeBlockID);
                // clone because calls to GetSubject() will consume the tree
                consumedAst = block.node.Clone();
            }
        }

        /// <summary>
        /// Falls back to the EN version of a block when the active language has none. It throws if
        /// neither exists, so the null return after ParseError is never reached.
        /// </summary>
        Block GetBlock(string id)
        {
            var block = blocks.Find(b => b.id == id && b.lang == activeLang);
            if (block == null)
            {
                block = blocks.Find(b => b.id == id && b.lang == "EN");
                if (block == null)
                {
                    ParseError("Block '" + id + "' [" + activeLang + "] not found", 1, 1);
                    return null;
                }
            }
            return block;
        }

        /// <summary>
        /// Adds the key if it is new, otherwise overwrites its value.
        /// </summary>
        public void SetVariable(string key, string value) {
            if (!variables.ContainsKey(key))
                variables.Add(key, value);
            else
                variables[key] = value;
        }

        /// <summary>
        /// Integers are stored as text, because sentences only substitute strings.
        /// </summary>
        public void SetVariable(string key, int value) {
            if (!variables.ContainsKey(key))
                variables.Add(key, value.ToString());
            else
                variables[key] = value.ToString();
        }

        public string GetVariable(string key) {
            if (!variables.ContainsKey(key)) return null;
            return variables[key];
        }

        public void Rewind()
        {
            if (activeBlockID == null) return;
            var block = GetBlock(activeBlockID);
            consumedAst = block.node.Clone();   // Reset AST
        }

        /// <summary>
        /// Walks the cloned AST in place, and each call moves consumedAst forward. Assignments and
        /// aliases produce no output, so the method recurses until it reaches a subject or the end
        /// of the chain.
        /// </summary>
        Node GetSubject(int i = 0)
        {
            // Simply returns a subject/value pair. If NULL, end of block has been reached.
            if (consumedAst == null)
                return null;
            
            // A variable assignment runs when it is reached during Talk, not at parse time. A
            // later $var in the same block therefore overrides any value set earlier through
            // SetVariable.
            if (consumedAst.left.type == NodeType.assign)
            {
                var key = consumedAst.left.left.value;
                var val = consumedAst.left.right.value;

                variables[key] = val;
                consumedAst = consumedAst.right;
                return GetSubject();
            }
            // The alias body is cloned and the rest of the chain is appended to its tail, so the
            // snippet plays before the lines that follow it. A second @ of the same alias makes a
            // fresh copy.
            if (consumedAst.left.type == NodeType.alias)
            {
                // alias are a running substitution model where they are expanded inline
                var tempBlock = GetBlock(consumedAst.left.value);
                var tempNode = tempBlock.node.Clone();
                consumedAst = tempNode.Append(consumedAst.right);  // create new ast with alias
                return GetSubject();
            }
            // A bare choices node is reached only after the menu line has been returned. The
            // player's pick then replaces it. If i is 0, the first choice is taken.
            if (consumedAst.left.type == NodeType.choices)
            {
                if (i == 0) // default to the first choice
                    i = 1;
                var tempNode = MakeChoice(consumedAst.left, i);
                // MakeChoice returns null when the chosen entry has no follow-up body, or when i
                // is beyond the number of entries. In either case the menu is skipped and play
                // continues after it.
                if (tempNode == null)
                {
                    // A null return from MakeChoice() indicates a single line subject
                    consumedAst = consumedAst.right;
                    return GetSubject();
                }
                consumedAst = tempNode.Append(consumedAst.right);
                return GetSubject();
            }
            // A subject with both a sentence and a menu keeps only its menu, as the sentence is only
            // set when no menu is present.
            if (consumedAst.left.right.type == NodeType.subjects)
                consumedAst.left.right = consumedAst.left.right.right;
            // For a subject with a menu, the whole subject is returned so the menu text can be
            // shown. The menu node is left in place as the next step, and the following Talk(i)
            // resolves it.
            if (consumedAst.left.right.type == NodeType.choices)
            {
                // if subject and menu, chop off the menu from the node and append
                // the list of items to the leaf for the current return
                var tempNode = consumedAst.left;
                consumedAst.left = consumedAst.left.right;
                return tempNode;
            }
            // this handles everything else, including a single subject/sentence with no
            // menu
            var retNode = consumedAst.left;
            consumedAst = consumedAst.right;
            return retNode;
        }

        /// <summary>
        /// c counts choice entries in list order. For example, with entries A, B and C, i=2 returns
        /// B's body, which is the right child of B's choice node.
        /// </summary>
        Node MakeChoice(Node n, int i = 0, int c = 0)
        {
            if (n == null)
                return null;
            if (n.type == NodeType.choices)
            {
                c++;
                if (c == i)
                    return n.left.right;
                return MakeChoice(n.right, i, c);
            }
            if (n.left != null)
                return MakeChoice(n.left, i , c);
            return MakeChoice(n.right, i, c);
        }

        /// <summary>
        /// i is the 1-based choice picked from the previous menu. It is ignored unless the next
        /// node is that menu. A null result means the block has ended.
        /// </summary>
        public Line Talk(int i = 0)
        {
            // external call to query the AST object. Allows state to be maintained reflexively
            var node = GetSubject(i);
            if (node == null)
                return null;
            Line line = new Line();
            line.subject = node.left.value;
            // A subject line's right child is either a plain sentence or a menu. When the subject
            // has both a sentence and a menu, the returned node's right child is the menu branch,
            // so only the choices are filled.
            if (node.right.type == NodeType.sentence)
            {
                line.sentence = FormatSentence(node.right.value);
            }
            else
            {
                GetChoices(node.right, line.choices);
            }
            return line;
        }

        void GetChoices(Node n, List<string> choices)
        {
            if (n == null)
                return;
            if (n.type == NodeType.choice)
            {
                choices.Add(FormatSentence(n.left.value));
                return;
            }
            if (n.type == NodeType.choices)
            {
                GetChoices(n.left, choices);
                GetChoices(n.right, choices);
            }
        }

        string FormatSentence(string sentence)
        {
            // Only $ followed by ASCII letters and digits is replaced, so $my_var is read as $my.
            // Unknown names are shown inline as a marker rather than raising an error.
            return new Regex(@"\$([a-zA-Z0-9]+)").Replace(sentence, match => {
                string name = match.Groups[1].Value;
                return variables.ContainsKey(name) ? variables[name] : ">>MISSING KEY " + name + "<<";
            });
        }

        public string PrintTokens()
        {
            var tokenList = "";
            foreach (Token t in tokens)
                tokenList += t.Print() + "\n";
            return tokenList;
        }

        public void PrintConsumedAST()
        {
            if (consumedAst != null)
                Console.WriteLine(consumedAst.Print());
            else
                Console.WriteLine("No AST consumed yet. Use SetActiveBlock()");
            Console.WriteLine("------------------------------------------");
        }

        public string PrintBlocks()
        {
            var blockList = "";
            foreach (var b in blocks)
                blockList += b.Print() + "\n";
            return blockList;
        }

        public string TalkDebug(int i = 0)
        {
            // calls are similar to calls to Talk() but there is a pretty print of the returned string.
            var s = Talk(i);
            string output;
            if (s == null) output = "End";
            else
            {
                output = s.subject + ": " + s.sentence;
                if (s.choices != null) s.choices.ForEach(c => output += "\n- " + c);
            }

            output += "\n-----------------";
            Console.WriteLine(output);
            return output;
        }

        void Lexer()
        {
            // ------------------------------------------
            // Private fns for processing of raw text
            // ------------------------------------------
            rawDialogueLength = rawDialogue.Length;

            Token temp;

            do
            {
                temp = Settok();
                tokens.Add(temp);
            } while (temp.type != TokenType.EOI);

        }

        Token Settok()
        {
            while (Char.IsWhiteSpace(currChar))
                nextCh();
            if (currChar.Equals('\0'))
                return new Token(TokenType.EOI, null, line, col);
            if (currChar.Equals(':'))
            {
                return InlineSentence();
            }
            if (currChar.Equals('='))
            {
                return InlineSentence();
            }
            if (currChar.Equals('-'))
            {
                return InlineSentence();
            }
            if (currChar.Equals('/'))
            {
                return ProcessComment();
            }
            if (symbols.ContainsKey(currChar))
            {
                Token temp = new Token(symbols[currChar], null, line, col);
                nextCh();
                return temp;
            }
            return Ident();
        }

        char nextCh()
        {
            pos += 1;
            if (pos < rawDialogueLength)
            {
                currChar = rawDialogue[pos];
                ++col;
                if (currChar.Equals('\n'))
                {
                    ++line;
                    col = 0;
                }
            }
            else
                currChar = '\0';  // allows the main gets() to return TOK_EOI on next loop
            return currChar;
        }

        /// <summary>
        /// The ':', '=' or '-' token is added to the list directly. The sentence token is returned
        /// afterwards, so the two land in the right order. The text runs to the end of the line or
        /// to the first brace.
        /// </summary>
        Token InlineSentence()
        {
            // The problem here is parsing the end chars {}
            // Take remainder of line as single block - no way to define with a sentance larger than one line
            tokens.Add(new Token(symbols[currChar], null, line, col));
            nextCh();   // Kill space after :
            while (currChar.Equals(' '))
                nextCh();
            var temp = string.Empty;
            var toLine = line;
            var toCol = col;
            while (true)
            {
                if (pos > rawDialogueLength || currChar.Equals('\n') ||
                    currChar.Equals('{') || currChar.Equals('}'))
                    break;
                temp += currChar;
                nextCh();
            }
            // A marker with nothing after it on the line gives no sentence token. Lexing simply
            // continues with the next token.
            if (String.IsNullOrWhiteSpace(temp))
                return Settok();
            return new Token(TokenType.sentence, temp.TrimEnd(), toLine, toCol);
        }

        Token Ident()
        {
            var temp = String.Empty + currChar;
            var identCol = col;
            while (true)
            {
                nextCh();
                // Identifiers are letters, digits and '_' only. Any other character ends one, and
                // that character is then lexed as the next token.
                if (pos > rawDialogueLength || (!Char.IsLetterOrDigit(currChar) && currChar != '_'))
                    break;
                temp += currChar;
            }
            return new Token(TokenType.ident, temp, line, identCol);
        }

        /// <summary>
        /// A single '/' not followed by a second one is a parse error. After the comment line, one
        /// further character is consumed before lexing resumes.
        /// </summary>
        Token ProcessComment()
        {
            nextCh();
            if (!currChar.Equals('/'))
                ParseError(String.Format("Unexpected token {0}", currChar), line, col);
            do
            {
                nextCh();
            } while (pos <= rawDialogueLength && !currChar.Equals('\n'));
            nextCh();
            return Settok();
        }

        void Parser()
        {
            // AST Parsing section
            // executed once during init

            // Classic recursive decent nested tree
            consumedTokens = new Queue<Token>(tokens);  // clone tokens
            Gettok();
            Stmt();
        }

        void Gettok()
        {
            tok = consumedTokens.Dequeue();
        }

        Node MakeNode(NodeType t, Node l, Node r)
        {
            return new Node(t, l, r);
        }

        Node MakeLeaf(NodeType t, string v)
        {
            return new Node(t, null, null, v);
        }

        void Expects(TokenType type, bool current = false)
        {
            if (!current)
                Gettok();
            if (tok.type != type)
                ParseError(String.Format("Expected {0} got {1}", type, tok.type), tok.line, tok.col);
        }

        Node Stmt()
        {
            // pass whole AST as nested elements as we resolve by subject
            Node output = null;
            // A language marker sets currLang for every block parsed after it, until the next
            // marker. Blocks before any marker are tagged EN.
            if (tok.type == TokenType.leftSqr)
            {
                // language selector
                Expects(TokenType.ident);
                currLang = tok.value;
                Expects(TokenType.rightSqr);
                Gettok();
            }
            if (tok.type == TokenType.block)
            {
                Expects(TokenType.ident, false);
                string blockId = tok.value;
                Expects(TokenType.leftCurl);

                Gettok();  // next token to stmt
                var n = new Block(blockId, currLang, Stmt());
                blocks.Add(n);

                Expects(TokenType.rightCurl, true);  // cur token
                Gettok();

                // After the first block, the remaining top-level statements are parsed in this
                // loop. Only block nodes are stored, so loose top-level lines are parsed and then
                // dropped.
                while (tok.type != TokenType.EOI)
                {
                    // recurse - AST is returned as arguments to main so that it can continue
                    output = Stmt();
                }
            }
            else if (tok.type == TokenType.ident)
            {
                Token mark = tok;
                Node leftSubject = MakeLeaf(NodeType.ident, tok.value);
                Gettok();
                if (tok.type == TokenType.semicolon)
                {
                    // : 
                    Gettok();
                    Node leftValue = null;
                    Node rightValue = null;
                    if (tok.type == TokenType.sentence)
                    {
                        leftValue = MakeLeaf(NodeType.sentence, tok.value);
                        Gettok();
                    }
                    if (tok.type == TokenType.choice)
                    {
                        rightValue = ParseChoice();
                    }
                    // A subject's value is a sentence, a menu, or a subjects node holding both,
                    // with the sentence on the left.
                    if (leftValue == null)
                        leftValue = rightValue;
                    else if (rightValue != null)
                        leftValue = MakeNode(NodeType.subjects, leftValue, rightValue);
                    output = ParseNextSubject(MakeNode(NodeType.subject, leftSubject, leftValue));
                }
                else
                    ParseError("unexpected ident", mark.line, mark.col);
            }
            else if (tok.type == TokenType.variable)
            {
                Expects(TokenType.ident);
                var l = MakeLeaf(NodeType.ident, tok.value); // name

                Expects(TokenType.equal);
                Gettok();

                // variables are actually assignments, so we create an assignment node
                Node r = MakeNode(NodeType.assign, l, MakeLeaf(NodeType.sentence, tok.value));
                Gettok();
                output = ParseNextSubject(r); // subjects
            }
            else if (tok.type == TokenType.leftCurl)
            {
                Gettok();
                output = Stmt();
                Expects(TokenType.rightCurl, true);
                Gettok();
            }
            else if (tok.type == TokenType.alias)
            {
                // solo alias
                Gettok();
                var t = MakeLeaf(NodeType.alias, tok.value);
                Gettok();
                output = ParseNextSubject(t);
            }
            else if (tok.type != TokenType.EOI)
            {
                ParseError("Expecting start of statement got " + tok.type, tok.line, tok.col);
            }
            return output;
        }

        /// <summary>
        /// Builds a right-leaning chain of subjects nodes, each holding one statement on the left.
        /// The loop stops at '}' or at a non-statement token, so the chain ends with a null right
        /// child.
        /// </summary>
        Node ParseNextSubject(Node t)
        {
            Node c = null;
            while (tok.type == TokenType.ident ||
                    tok.type == TokenType.alias ||
                    tok.type == TokenType.variable)
            {
                c = Stmt();
            }
            return MakeNode(NodeType.subjects, t, c);
        }

        Node ParseChoice()
        {
            if (tok.type == TokenType.choice)
            {
                // if starting with a '-'
                Gettok();
                Node t = MakeLeaf(NodeType.sentence, tok.value);
                Node body = null;
                Gettok();
                // A choice may be followed by a braced body or by a single alias. Without one, the
                // choice has no follow-up and MakeChoice returns null for it.
                if (tok.type == TokenType.leftCurl)
                {
                    body = Stmt();
                }
                else if (tok.type == TokenType.alias)
                {
                    // The body is the alias alone, so the lines after the menu stay outside it.
                    Gettok();
                    body = MakeNode(NodeType.subjects, MakeLeaf(NodeType.alias, tok.value), null);
                    Gettok();
                }
                t = MakeNode(NodeType.choice, t, body);
                return MakeNode(NodeType.choices, t, ParseChoice());
            }
            return null;
        }

        string PrintAST(Node n, int i = 0)
        {
            // used for test/debug purposes
            string output;
            string tab = new string(' ', i * 2);
            string tab2 = tab + "  ";
            if (n == null)
                return "";
            if (n.type == NodeType.block)
            {
                output = "";
                if (n.left != null) output += "\n#" + PrintAST(n.left, i) + " ";
                output += "{";
                output += PrintAST(n.right, i);
                output += "\n" + tab + "}";
                return output;
            }
            if (n.type == NodeType.subject)
                return "\n" + tab2 + PrintAST(n.left, i) + ": " + PrintAST(n.right, i + 2);
            if (n.type == NodeType.ident)
                return n.value;
            if (n.type == NodeType.sentence)
                return '"' + n.value + '"';
            if (n.type == NodeType.alias)
                return '@' + PrintAST(n.left, i) + PrintAST(n.right, i);
            if (n.type == NodeType.choice)
                return "\n" + tab + "- " + PrintAST(n.left, i) + PrintAST(n.right, i);
            if (n.type == NodeType.sequence || n.type == NodeType.subjects)
                return PrintAST(n.left, i) + PrintAST(n.right, i);
            ParseError("Unknown node " + n.type, 0, 0);
            return "";
        }

        /// <summary>
        /// Every lexer and parser error is thrown from here. The constructor therefore throws on a
        /// malformed script, and nothing is added to the cache.
        /// </summary>
        void ParseError(string errMsg, int line, int col)
        {
            // Only throws the exception - does not catch
            throw new Exception(String.Format("{0}, line {1}, col {2}", errMsg, line, col));
        }
    }
}
