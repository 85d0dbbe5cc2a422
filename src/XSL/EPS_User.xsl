<?xml version="1.0" encoding="utf-8"?>
<!-- The readback page of a sealed safety configuration (BasicSealDefinition.Readback): one <pre>
     block of plain lines, so that it reads well in a browser and as text. Joint IDs are shown as
     axis numbers through the JointId_<id> parameters. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="no"/>

  <xsl:param name="JointId_1"/>
  <xsl:param name="JointId_2"/>
  <xsl:param name="JointId_3"/>
  <xsl:param name="JointId_4"/>
  <xsl:param name="JointId_5"/>
  <xsl:param name="JointId_6"/>
  <xsl:param name="JointId_7"/>

  <xsl:variable name="nl" select="'&#10;'"/>

  <xsl:template match="/Seal">
    <html>
      <body>
        <pre>
          <xsl:apply-templates select="SafetyControllerUserData"/>
          <xsl:value-of select="concat($nl, 'Checksum:          ', @CheckSum, $nl)"/>
          <xsl:value-of select="concat('Checksum readback: ', @CheckSumReadBack, $nl)"/>
        </pre>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="SafetyControllerUserData">
    <xsl:value-of select="concat('Safety controller configuration', $nl, $nl)"/>
    <xsl:value-of select="concat('Date:                  ', @Date, $nl)"/>
    <xsl:value-of select="concat('Controller ID:         ', @ControllerID, $nl)"/>
    <xsl:value-of select="concat('User:                  ', @UserID, $nl)"/>
    <xsl:value-of select="concat('Configuration version: ', @PSC_ConfigVersion, $nl)"/>
    <xsl:value-of select="concat('PIN:                   ', @Pin, $nl)"/>
    <xsl:apply-templates select="Mechanical_Unit/Robot"/>
    <xsl:apply-templates select="Mechanical_Unit/Single"/>
    <xsl:apply-templates select="Monitoring/JointRange_Monitor/MValueSet"/>
    <xsl:apply-templates select="OSR_Definition/OSR"/>
    <xsl:apply-templates select="SyncCheck"/>
  </xsl:template>

  <xsl:template match="Robot">
    <xsl:value-of select="concat($nl, 'Robot ', @Name, ', ', @NoOfAxis, ' axes, serial number ', Robot_Serial_Number/@Robot_Serial_Number_High_Part, '-', Robot_Serial_Number/@Robot_Serial_Number_Low_Part, $nl)"/>
  </xsl:template>

  <xsl:template match="Single">
    <xsl:value-of select="concat($nl, 'Single axis ', @Name, $nl)"/>
    <xsl:for-each select="Joint">
      <xsl:text>  Joint: axis </xsl:text>
      <xsl:call-template name="axis"/>
      <xsl:value-of select="concat(', logical axis ', @Logical_Axis, $nl)"/>
      <xsl:value-of select="concat('  Servo lag: ', @Servo_Lag, ', servo delay: ', @Servo_Delay, $nl)"/>
      <xsl:value-of select="concat('  Transmission: ', Transmission/@Transm_Joint, ', rotating move: ', Transmission/@Rotating_Move, $nl)"/>
      <xsl:value-of select="concat('  Measurement channel: board ', Measurement_Channel/@Measurement_Board_Type, ', node ', Measurement_Channel/@Measurement_Node, ', board position ', Measurement_Channel/@Board_Position, $nl)"/>
      <xsl:value-of select="concat('  Commutation offset: ', @Comm_Offset, $nl)"/>
    </xsl:for-each>
  </xsl:template>

  <xsl:template match="MValueSet">
    <xsl:value-of select="concat($nl, 'Monitored axis range set ', @ValueSetID, ', output ', @Output_ID, ', allow inside: ', @AllowInside, $nl)"/>
    <xsl:for-each select="MJointRange">
      <xsl:text>  Axis </xsl:text>
      <xsl:call-template name="axis"/>
      <xsl:value-of select="concat(': ', @LowerLimit, ' to ', @UpperLimit, ', allow inside: ', @AllowInside, $nl)"/>
    </xsl:for-each>
  </xsl:template>

  <xsl:template match="OSR">
    <xsl:text>&#10;Operational safety range, axis </xsl:text>
    <xsl:call-template name="axis"/>
    <xsl:value-of select="concat(': ', @LowerLimit, ' to ', @UpperLimit, ', tolerance ', @Tolerance, $nl)"/>
  </xsl:template>

  <xsl:template match="SyncCheck">
    <xsl:value-of select="concat($nl, 'Synchronisation check: cycle ', @Cycle, ' h, prewarning ', @PreWarning, ' h, warning only: ', @WarningOnly, ', dual channel: ', @DualChannel, ', software synchronisation: ', @SwSynchronize, $nl)"/>
    <xsl:for-each select="SyncPosition">
      <xsl:text>  Sync position, axis </xsl:text>
      <xsl:call-template name="axis"/>
      <xsl:value-of select="concat(': ', @JointValue, $nl)"/>
    </xsl:for-each>
  </xsl:template>

  <!-- The axis number of the current node's JointID. -->
  <xsl:template name="axis">
    <xsl:choose>
      <xsl:when test="@JointID = 1"><xsl:value-of select="$JointId_1"/></xsl:when>
      <xsl:when test="@JointID = 2"><xsl:value-of select="$JointId_2"/></xsl:when>
      <xsl:when test="@JointID = 3"><xsl:value-of select="$JointId_3"/></xsl:when>
      <xsl:when test="@JointID = 4"><xsl:value-of select="$JointId_4"/></xsl:when>
      <xsl:when test="@JointID = 5"><xsl:value-of select="$JointId_5"/></xsl:when>
      <xsl:when test="@JointID = 6"><xsl:value-of select="$JointId_6"/></xsl:when>
      <xsl:when test="@JointID = 7"><xsl:value-of select="$JointId_7"/></xsl:when>
      <xsl:otherwise><xsl:value-of select="@JointID"/></xsl:otherwise>
    </xsl:choose>
  </xsl:template>
</xsl:stylesheet>
