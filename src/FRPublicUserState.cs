/*
 * Encodes a small user state as '|'-separated hex fields and decodes it back; Validate re-encodes
 * and checks size, separator count, load state and version. Only Version is held now.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class FRPublicUserState {

	private const int NumberOfSeparators = 0;

	public const int CurrentVersion = 0;

	private bool m_loaded;

	public int Version { get; set;}

	public FRPublicUserState() {
		this.Version = CurrentVersion;
		this.m_loaded = false;
	}

	public override string ToString() {

		return IntegerToString (Version);
	}

	public void Decode(string userStateString) {

		if (userStateString == null || userStateString.Length == 0) {
			m_loaded = false;
			return;
		}

		string[] data = userStateString.Split ('|');

		// Reads the first field as hex, e.g. "1A" gives 26; a field that is not hex makes
		// Int32.Parse throw.
		Version =		StringToInteger(data[0]);


		m_loaded = true;
	}

	public void SetValuesFromProfile(){
		m_loaded = true;
	}

	public void SetValuesFromEditor(List<int> values) {

		Version =				values [0];

	}

	public string IntegerToString(int myInteger) {

		return myInteger.ToString("X");

	}

	public int StringToInteger(string myString) {

		// ***** Convert Int32
		return Int32.Parse(myString, NumberStyles.HexNumber);

	}

	/// <summary>
	/// Passes only if the state is loaded (or editorMode is set), its encoded length is at most
	/// 128, it has no separators and Version equals CurrentVersion; e.g. Version 0 encodes to "0"
	/// and passes.
	/// </summary>
	public bool Validate(bool editorMode = false) {

		string myState = ToString ();

		// Check Encoded Size
		bool sizeCheck = (myState.Length <= 128);


		// Check Number of Separators
		int numberOfSeparators = myState.Split('|').Length - 1;
		bool separatorPass = (numberOfSeparators == NumberOfSeparators);

		// Check Editor Mode
		// Check Save File Loaded
		bool loadCheck = (m_loaded || editorMode);


		// Check Version
		bool versionCheck = (Version == CurrentVersion);

		return (loadCheck && sizeCheck && separatorPass && versionCheck);
	}
}
