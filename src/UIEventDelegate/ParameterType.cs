/*
 * Names two parameter kinds, Value and Reference, and nothing more.
 */
namespace UIEventDelegate
{
  public enum ParameterType
  {    
    Value,    
    Reference,
  }	
}
