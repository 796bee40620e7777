/*
 * Login step outcomes, each given an explicit integer value.
 */
using UnityEngine;
using TellaDor.HUD;


namespace TellaDor.Services.Interop {
public enum LOGIN_CODES {LOGIN_CONTINUE = 0, LOGIN_ANONYMOUS = 1, LOGIN_NEEDS_PHOTO = 2, LOGIN_NEEDS_HEADTRACKING = 4, LOGIN_ERROR = 5, LOGIN_SCHEDULED = 6};
}
