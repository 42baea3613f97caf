/*
 * Two-member enum with the explicit values 0 and 1. HeadeAndEntryrMap, being 0, is the default of
 * an unset field.
 */
using BL.Core.Interface;
using Pritatro.Common.Communication.Pba;
using RFResourceRepository;
using RFResourceRepository;
using RFResourceRepository;
using Pritatro.CommonCPS.Server.CommonDefinition;

namespace Client.Commands.CompileTest
{
    public enum AliasMapRelationship
    {
        HeadeAndEntryrMap = 0,
        EntryMap = 1
    }
}
