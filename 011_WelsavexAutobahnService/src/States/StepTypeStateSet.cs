/*
 * Counts running instances of each step type in a hashtable keyed by the step type string, guarded
 * by a mutex named after the class. Callers take Lock, adjust or read counts, then call Unlock.
 * Lock and Unlock return false instead of throwing when the mutex call raises
 * ApplicationException.
 */
using System;
using System.Collections;
using System.Diagnostics;

using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.IO;


namespace Welsavex.Autobahn.Service.States
{
  /// <summary>
  /// A set holding the number of running instances of each step type.
  /// </summary>
  public class StepTypeStateSet
  {
    ///<summary>
    /// A collection of each step type's real-time state.
    /// </summary>
    public static Hashtable mStates = null;

    /// <summary>
    /// Mutex to lock mStates.
    /// </summary>
    public static System.Threading.Mutex mMutex = null;

    static StepTypeStateSet()
    {
      mStates = new System.Collections.Hashtable();
      Debug.Assert(null != mStates);

      mMutex = new System.Threading.Mutex(false, typeof(StepTypeStateSet).Name);
      Debug.Assert(null != mMutex);
    }


    public static bool Lock()
    {
      bool bOK = false;
      try
      {
        bOK = mMutex.WaitOne();
      }
      catch (System.ApplicationException appEx)
      {
        bOK = false;
      }

      return bOK;
    }

    public static bool Unlock()
    {
      try
      {
        mMutex.ReleaseMutex();
      }
      catch (System.ApplicationException appEx)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// A missing key starts at 1 and an existing one is incremented, so two calls for the same type
    /// give 2.
    /// </summary>
    public static void AddStepTypeInstance(string stepType)
    {
      if (mStates.Contains(stepType))
      {
        int count = (int)mStates[stepType];
        mStates[stepType] = ++count;
      }
      else
      {
        mStates[stepType] = 1;
      }
    }

    /// <summary>
    /// The count is decremented down to 1, and the next call removes the key, so a type with no
    /// running instances has no entry. Removing an absent type does nothing. For example, starting
    /// from 2, one call gives 1 and the next removes the entry.
    /// </summary>
    public static void RemoveStepTypeInstance(string stepType)
    {
      if (mStates.Contains(stepType))
      {
        int count = (int)mStates[stepType];
        if (1 < count)
        {
          mStates[stepType] = --count;
        }
        else
        {
          mStates.Remove(stepType);
        }
      }
    }

    /// <summary>
    /// An absent type reads as 0, matching the removal of keys at zero.
    /// </summary>
    public static int StepTypeInstanceCount(string stepType)
    {
      int count = 0;
      if (mStates.Contains(stepType))
      {
        count = (int)mStates[stepType];
      }

      return count;
    }
  }
} // namespace
