/*
 * An else-if branch that IfNode tests in list order. It adds nothing to BranchingNode.
 */
using System;

[System.Serializable]
public class ElseIfNode : BranchingNode
{

}
