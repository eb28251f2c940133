<?xml version="1.0" encoding="utf-8"?>
<!-- Copies the document and gives every part inserted from a reference node a copy of the
     reference node's entries (elements whose nodeID is the reference node's ID) under its new
     node ID. The inserted parts come from the extension object urn:rallalia:pkm:partMap. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:map="urn:rallalia:pkm:partMap" exclude-result-prefixes="map">
  <xsl:variable name="items" select="map:GetMap()" />

  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()" />
    </xsl:copy>
  </xsl:template>

  <xsl:template match="*[@nodeID]">
    <xsl:variable name="reference" select="." />
    <xsl:copy>
      <xsl:apply-templates select="@*|node()" />
    </xsl:copy>
    <xsl:for-each select="$items[@refNodeId != '' and @refNodeId = $reference/@nodeID]">
      <xsl:variable name="newId" select="@newNodeId" />
      <xsl:for-each select="$reference">
        <xsl:copy>
          <xsl:apply-templates select="@*[local-name() != 'nodeID']" />
          <xsl:attribute name="nodeID"><xsl:value-of select="$newId" /></xsl:attribute>
        </xsl:copy>
      </xsl:for-each>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
