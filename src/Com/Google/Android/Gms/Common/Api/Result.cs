/*
 * Declares the contract for an API result that exposes its Status.
 */
namespace Com.Google.Android.Gms.Common.Api
{
  public interface Result
  {
    Status getStatus();
  }
}
