/*
 * Defines a generic check. A Specification inspects a subject of type T and returns a
 * ValidationResult with error and warning lists of type Q, plus any exceptions. The constructor
 * creates all three lists, so they start empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace NorroRex.Validation
{
    public abstract class Specification<T, Q>
    {
        protected Specification(){}

        public abstract ValidationResult<Q> Check(T subject);
    }

    public class ValidationResult<Q>
    {
        public List<Q> Errors { get; }
        public List<Q> Warnings { get; }
        public List<Exception> Exceptions { get; }
        public ValidationResult()
        {
            this.Errors = new List<Q>();
            this.Warnings = new List<Q>();
            this.Exceptions = new List<Exception>();
        }
    }

}
