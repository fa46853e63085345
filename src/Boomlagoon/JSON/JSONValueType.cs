/*
 * Names the kinds of value a parsed JSON value can hold, one member per kind.
 */
using System;

namespace Boomlagoon.JSON
{
  public enum JSONValueType
  {
    String,
    Number,
    Object,
    Array,
    Boolean,
    Null
  }
}
