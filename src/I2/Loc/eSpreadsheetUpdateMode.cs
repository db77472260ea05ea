/*
 * Four spreadsheet update modes: None, Replace, Merge and AddNewTerms.
 */
using UnityEngine;

namespace I2.Loc
{
    public enum eSpreadsheetUpdateMode {None, Replace, Merge, AddNewTerms}
}
