/*
 * Combines chapter conditions with boolean logic: AllCondition and AnyCondition hold lists of
 * subconditions, NotCondition wraps one, and LogicalConditionChecker evaluates them recursively.
 * The checker evaluates logical subconditions itself and passes any other kind to the checker
 * found for its runtime type in the service's ConditionCheckerRegistry. SerializeReference lets
 * Unity serialize these interface-typed fields polymorphically, so nested conditions keep their
 * concrete types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;
using UnityEngine;

namespace Mosaic.Tutorials.Runtime.Core.Chapters.Logical {
    /// <summary>
    /// 与条件容器，只有当所有子条件都满足时才返回true
    /// </summary>
    [Serializable]
    public class AllCondition : ITutorialChapterCondition {
        /// <summary>
        /// 子条件容器
        /// </summary>
        [SerializeReference] 
        public List<ITutorialChapterCondition> Conditions = new List<ITutorialChapterCondition>();

        public AllCondition() { }

        /// <summary>
        /// Copies the given conditions into the list; with no arguments it stays empty, which the
        /// checker treats as met.
        /// </summary>
        public AllCondition(params ITutorialChapterCondition[] conditions) {
            Conditions.AddRange(conditions);
        }
    }

    /// <summary>
    /// 或条件容器，当任一子条件满足时返回true
    /// </summary>
    [Serializable]
    public class AnyCondition : ITutorialChapterCondition {
        /// <summary>
        /// 子条件容器
        /// </summary>
        [SerializeReference] 
        public List<ITutorialChapterCondition> Conditions = new List<ITutorialChapterCondition>();

        public AnyCondition() { }

        /// <summary>
        /// With no arguments the list stays empty, which the checker treats as not met.
        /// </summary>
        public AnyCondition(params ITutorialChapterCondition[] conditions) {
            Conditions.AddRange(conditions);
        }
    }

    public class LogicalConditionChecker : ITutorialChapterConditionChecker {
        private readonly Mosaic.Tutorials.Runtime.Service.Abstractions.ITutorialService _service;
    
        public LogicalConditionChecker(Mosaic.Tutorials.Runtime.Service.Abstractions.ITutorialService service) {
            _service = service;
        }

        public bool CanCheck(ITutorialChapterCondition condition) {
            return condition is NotCondition || 
            condition is AnyCondition || 
            condition is AllCondition;
        }

        public bool IsMet(ITutorialChapterCondition condition) {
            return condition switch {
                NotCondition notCondition => CheckNotCondition(notCondition),
                AnyCondition anyCondition => CheckAnyCondition(anyCondition),
                AllCondition allCondition => CheckAllCondition(allCondition),
                _ => false
            };
        }

        private bool CheckNotCondition(NotCondition condition) {
            // A NotCondition with no inner condition counts as met, unlike a null entry in a list,
            // which counts as not met.
            if (condition.Condition == null) return true;
            return !IsConditionMet(condition.Condition);
        }

        private bool CheckAnyCondition(AnyCondition condition) {
            if (condition.Conditions == null || condition.Conditions.Count == 0) return false;
            return condition.Conditions.Any(IsConditionMet);
        }

        private bool CheckAllCondition(AllCondition condition) {
            // An empty AllCondition is met, as All over no items is true; for example All(Not(X))
            // is met only when X is not met or has no registered checker.
            if (condition.Conditions == null || condition.Conditions.Count == 0) return true;
            return condition.Conditions.All(IsConditionMet);
        }
    
        private bool IsConditionMet(ITutorialChapterCondition condition) {
            // Null subconditions and types with no registered checker both fall through to false.
            if (condition == null) return false;
        
            if (CanCheck(condition)) {
                return IsMet(condition);
            } else {
                // Non-logical conditions are looked up by their runtime type.
                if (_service.ConditionCheckerRegistry.TryGetChecker(condition.GetType(), out var checker)) {
                    return checker.IsMet(condition);
                }
            }
        
            return false;
        }
    }

    [Serializable]
    public class NotCondition : ITutorialChapterCondition {
        /// <summary>
        /// 子条件
        /// </summary>
        [SerializeReference] 
        public ITutorialChapterCondition Condition;

        public NotCondition() { }
        public NotCondition(ITutorialChapterCondition condition) {
            Condition = condition;
        }
    }
}
