using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace SelviNex
{
	/// <summary>
	/// This class implements a parser for reading or writing CSV files (textfiles containing numbers and strings 
	/// separated by commatas or some other delimiters). The default seperator is ';'.
	/// </summary>
	internal class CsvParser
	{
		/// <summary>
		/// Initializes a new instance of the CsvParser class.
		/// </summary>
		public CsvParser()
		{
			m_currState = 0;
		}

		/// <summary>
		/// Gets or sets the character which should be used as field separator (usually ',' or ';')
		/// </summary>
		public char FieldDelimiter
		{
			get
			{
				return m_fieldDelimiter;
			}
			set
			{
				m_fieldDelimiter = value;
			}
		}

		/// <summary>
		/// Parses an input text string (including all lines) and returns an array of arrays representing a 
		/// list of CSV entries (lines) containing one or more words depending on the contents.
		/// </summary>
		public string[][] Parse(TextReader reader)
		{
			List<string[]> alParsedCsvFile = new List<string[]>();

			while (true)
			{
				// Every line read, including an empty one, yields one entry. An empty line gives
				// an array with one empty string.
				string str = reader.ReadLine();

				if (str == null)
					break;

				string[] strEntry = ParseLine(str);
				alParsedCsvFile.Add(strEntry);
			}

			return alParsedCsvFile.ToArray();
		}

		/// <summary>
		/// Parses one line of a CSV file an generates an array of strings, e.g. for a string 
		///		"red";"green";"lightblue" the result will be an array of three strings.
		/// </summary>
		public string[] ParseLine(string line)
		{
			StringBuilder strField = new StringBuilder();
			List<string> alField = new List<string>();

			strField = strField.Append("");
			// The state is reset for each line, so an error or an open quote never carries over to
			// the next line.
			m_currState = 0;

			for (int i = 0; i < line.Length; i++)
			{
				// The next state is taken first, and then the action for that new state is
				// performed with the current character.
				m_currState = aActionDecider[m_currState][GetInputID(line[i])];
				PerformAction(line[i], ref strField, ref alField);
			}	// end for

			// Input 3: end of line
			m_currState = aActionDecider[m_currState][3];
			PerformAction('\0', ref strField, ref alField);

			return alField.ToArray();
		}	// end ParseLine()

		/// <summary>
		/// Returns the id of the input token based on a character passed in \a chrInput.
		/// </summary>
		private int GetInputID(char chrInput)
		{
			if (chrInput == '"')
				return 0;	// quotation mark
			else if (chrInput == m_fieldDelimiter)
				return 1;	// delimiter
			else
				return 2;	// any other character
		}	// end GetInputID()

		/// <summary>
		/// Performs an action dependent on the current state.
		/// </summary>
		private void PerformAction(char chrInputChar, ref StringBuilder strElem, ref List<string> alParsedCsv)
		{
			// States 2 and 6 have no action of their own in this switch; state 6 clears the
			// fields. A quote after an unquoted character leads to state 6, and every later input
			// stays there, so the whole line yields no fields.
			string strNewElem = null;

			switch (m_currState)
			{	
					// State 0: We found a normal field which is not enclosed in quotes.
				case 0:
					strNewElem = strElem.ToString();
					alParsedCsv.Add(strNewElem);
					strElem = new StringBuilder();
					break;
					// State 1: Normal Char 
					// State 3: Add to string, remain in current state
					// State 4: Quotation mark inside quoted field
				case 1:
				case 3:
				case 4:
					// Inside quotes, a quote is appended when it is seen. A doubled quote goes
					// through state 4 and back to 2, so only one quote is kept. For example,
					// "a""b" yields a"b.
					strElem.Append(chrInputChar);
					break;
					// State 5: We found the end of a normal field. Add to list of elements.
				case 5:
					strNewElem = strElem.ToString();
					alParsedCsv.Add(strNewElem);
					break;
					// State 6: Error in string, reset for next CSV-string 
				case 6:
					alParsedCsv.Clear();
					break;
					// State 7: We found the last field in CSV line which is terminated with a quotation mark.
				case 7:
					// The closing quote was appended in state 4 and is removed here.
					strElem.Remove(strElem.Length - 1, 1);
					strNewElem = strElem.ToString();
					alParsedCsv.Add(strNewElem);
					strElem = new StringBuilder();
					// Setting state 5 directly only matters as the final state, because end of
					// line is the last input.
					m_currState = 5;
					break;
					// State 8: We found a quoted field.
				case 8:
					// Remove last character which is an unwanted quotation mark and add string to list.
					strElem.Remove(strElem.Length - 1, 1);	
					strNewElem = strElem.ToString();
					alParsedCsv.Add(strNewElem);
					strElem = new StringBuilder();
					// Back to state 0 after a closing quote and delimiter, so the next character
					// starts a new field.
					m_currState = 0;
					break;
			}	// end switch
		}	// end PerformAction()

		// Lookuptables to determine actions in parsing a CSV file.
		private static readonly int[][] aActionDecider = new int[][]
		{	                 // quote, delimiter, char, end of line
			new int[] {2, 0, 1, 5},		// 0: field end
			new int[] {6, 0, 1, 5},		// 1: normal char
			new int[] {4, 3, 3, 6},		// 2: quote start
			new int[] {4, 3, 3, 6},		// 3: char inside quote
			new int[] {2, 8, 6, 7},		// 4: quotation mark inside quote
			new int[] {5, 5, 5, 5},		// 5: normal field end
			new int[] {6, 6, 6, 6},		// 6: parse error
			new int[] {5, 5, 5, 5},		// 7: line feed
			new int[] {0, 0, 0, 0}		// 8: quoted field end
		};

		int m_currState;
		char m_fieldDelimiter = ';';

	}	// end class CsvParser


}	// end namespace SelviNex
