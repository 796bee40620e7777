/*
 * Result of an interop call with code, message, success, error group and code, exception and
 * payload, also usable as popup data.
 */
using System;
using TellaDor.HUD;

namespace TellaDor.Services.Interop {
public interface IInterOpResult : IToPopupData { 
  int ReturnCode { get; }
  string Message { get; }
  bool HasToInterrupt { get; }
  bool Success { get; }
  Exception InnerException { get; }
  int ErrorGroup { get; set; }
  int ErrorCode { get; set; }
  object PayLoad{get; set;}
}
}
